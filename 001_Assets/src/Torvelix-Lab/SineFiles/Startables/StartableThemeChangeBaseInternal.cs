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

        AppBootstrap.CreateRoom(room =>
        {
            state.RoomThemeId = room.ThemeID;
            AppBootstrap.UpdatePrivateTheme(state.ApplyTheme, ThemeID);
        }, 0u);
    }

    protected override void StartableAbort()
    {
    }

    private sealed partial class ThemeRequestState
    {
        public int LastThemeId;
        public int RoomThemeId;
        public StartableThemeChangeBaseInternal Owner;
    }


    private sealed partial class ThemeRequestState
    {
        // The private room now has the quest's theme; the one before is kept for reverting.
        public void ApplyTheme(GenericResponse response)
        {
            if (response.Code == 0)
            {
                HintManager.Show("Theme", response.Message, Constants.NoticeType.Error);
                Owner.EndCallBack(false);
                return;
            }
            if (LastThemeId < 0) PlayerPrefs.SetInt("LastThemeForPrivateRoom", RoomThemeId);
            Owner.EndCallBack(true);
        }
    }
}
