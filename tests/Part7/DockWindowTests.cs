using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// IMGUI dock windows drawn by the UI root: OK, OK/Cancel and an option grid; each button runs its handler and closes the window.
[Collection("PlayMode")]
public class DockWindowTests
{
	[Fact]
	public void ButtonsRunTheirHandlerAndCloseTheWindow()
	{
		PlayMode.Reset();
		new GameObject("UI").AddComponent<UIBaseInternal>();
		// The UI root gets a frame before windows open.
		PlayMode.Run(1);
		string said = "";
		DockWindow.OpenDockOkWindow("Note", 300, 200, () => GUILayout.Label("Hi"), "Fine", () => said += "ok ");
		DockWindow.OpenDockOkCancelWindow("Ask", 400, 200, null, "Yes", () => said += "yes ", "No", () => said += "no ");
		DockWindow.OpenDockOptionWindow("Pick", 400, 300, null, new[] { "Red", "Blue" }, i => said += "pick" + i + " ", null);
		PlayMode.Run(1);
		// Each click closes only its own window. Option index 1 is "Blue".
		foreach (var label in new[] { "Fine", "No", "Blue" })
		{
			Assert.True(GuiInput.ClickButton(label));
			PlayMode.Run(1);
		}
		Assert.Equal("ok no pick1 ", said);
		// "Yes" no longer exists, because "No" closed that window.
		Assert.False(GuiInput.ClickButton("Yes"));
	}
}
