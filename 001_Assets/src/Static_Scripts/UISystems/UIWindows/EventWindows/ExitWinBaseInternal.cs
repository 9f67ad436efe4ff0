/*
 * Exit menu that shows a status line and version text, with buttons to edit the player's own
 * profile, close the menu or log out.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("")]
public class ExitWinBaseInternal : MonoBehaviour
{
    public Text TitleTxt;
    public Text VertionTxt;

    public void Show()
    {
        TitleTxt.text = App.WorldManager.GetHeartbeatTooltip();
        // The build suffix is appended only when BuildVersion is above zero, giving the footprint
        // followed by " (Build v", the display string and ")".
        VertionTxt.text = App.PlatformChecks.GetVersionFootprint() + ((BuildVersionCoreBaseInternal.BuildVersion > 0) ? " (Build v" + BuildVersionCoreBaseInternal.BuildVersionDisplayString + ")" : "");
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void EditProfileBtn_OnClick()
    {
        Hide();
        UIManager.PlayerWin.Show(Session.AvatarID);
    }

    public void FullScreenBtn_OnClick()
    {
        Hide();
    }

    public void LogoutBtn_OnClick()
    {
        // When the platform check reports the feature as locked, the browser is sent to the
        // relative /logout/ path instead of quitting the application.
        if (App.PlatformChecks.IsFeatureLocked())
        {
            Application.OpenURL("/logout/");
        }
        else {
            Application.Quit();
        }
    }
}
