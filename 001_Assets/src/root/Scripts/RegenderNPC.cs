/*
 * Clickable NPC that flips the session avatar's gender after two popups. Each step recomputes the
 * target gender from the session. Once the change completes, the main UI's hot bar is refreshed if
 * a main UI exists.
 */
using App;
using UnityEngine;

/// <summary>
/// Regender Character Script - (clothing meshes)
/// </summary>
[SpaceScript]
internal class RegenderNPC : MonoBehaviour
{
	public RegenderNPC()
	{
	} 

	#region IBaseScript interface

	public void Start()
	{
		var clickable = gameObject.AddComponent<ClickableBaseInternal> ();
		clickable.OnClick = OnClick;
		clickable.Tooltip = "Change your gender";
	}

	#endregion

	#region IClickable Interface

	private void OnClick()
	{
		// Male maps to Female, and any other value maps to Male.
		var selectedGender = Session.AvatarGender == Gender.Male ? Gender.Female : Gender.Male;

		UIManager.OpenPopup("Change your character gender to " + selectedGender + "?", "Switch",
			OkClick, "Leave Alone");
	}

	private void OkClick()
	{
		var selectedGender = Session.AvatarGender == Gender.Male ? Gender.Female : Gender.Male;
		// The second popup lowercases the gender name, unlike the first.
		UIManager.OpenPopup("Confirm change to " + selectedGender.ToString().ToLower() + "?", "Change", () => {
			AppBootstrap.ChangeGender(selectedGender, () => {
                // The refresh is skipped when MainUI converts to false.
                if ((bool)UIManager.MainUI)
                {
                    UIManager.MainUI.HotBar.Refresh();
                }
            });
		}, "Not now");
	}

	#endregion
}
