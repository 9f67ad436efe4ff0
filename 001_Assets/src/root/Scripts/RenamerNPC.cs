/*
 * Clickable NPC that prompts for a new avatar name, prefilled with the session user name. A second
 * window asks for confirmation and mentions a cost. Only after that does it request the rename.
 */
using App;
using UnityEngine;

[AddComponentMenu("")]
public class RenamerNPCBaseInternal
    : MonoBehaviour
{
    public RenamerNPCBaseInternal()
        {
        }

    #region IBaseScript interface

    public void Start()
    {
        var clickable = gameObject.AddComponent<ClickableBaseInternal>();
        clickable.OnClick = OnClick;
        clickable.Tooltip = "Rename your account";
    }

    #endregion

    #region IClickable interface

    private void OnClick()
    {
        // Prompt the player if they want to:
        PromptWinBaseInternal.Show("Rename your avatar?", "Rename", OKClick,
            "Leave Alone", null, Session.UserName);
    }

    #endregion

    private void OKClick(string s)
    {
        // The confirm lambda captures this local copy of the entered text.
        string name = s;

        // The cost is only text in the message; nothing in this class checks or deducts it.
        ConfirmWinBaseInternal.Instance.Show((() => AppBootstrap.RenameAvatar(name)), null, string.Empty, "Rename to " + name + "? This will cost 100G.", "Rename",
            "Not now", "");
    }
}
