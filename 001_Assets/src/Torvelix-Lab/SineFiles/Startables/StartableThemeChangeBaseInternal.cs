using UnityEngine;
using ValviVik.Teldevik.Utility;
using App;

/*
* Set the user's theme to the specified value when the QS starts
*/

[AddComponentMenu("")] public partial class StartableThemeChangeBaseInternal : Startable
{
    public int ThemeID;

    protected override void StartableStart()
    {
        /*
         * Save current theme for reverting later.
         */
        ThemeRequestState state = new ThemeRequestState();
        state.Owner = this;
        state.LastThemeId = PlayerPrefs.GetInt("LastThemeForPrivateRoom", -1);

        AppBootstrap.UpdatePrivateTheme(state.ApplyTheme, 0);
    }

    protected override void StartableAbort()
    {
    }

    private sealed partial class ThemeRequestState
    {
        public int LastThemeId;
        public StartableThemeChangeBaseInternal Owner;
    }

}
