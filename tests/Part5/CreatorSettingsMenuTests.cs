/*
 * Runs the Upload Settings menu twice: the first run creates the stored settings asset and selects
 * it, and the second selects that same asset again.
 */
using UnityEditor;
using UnityEditor.StandIn;
using Xunit;

[Collection("PlayMode")]
public class CreatorSettingsMenuTests
{
	[Fact]
	public void UploadSettingsMenuCreatesTheAssetOnceThenSelectsIt()
	{
		Answers.Dialog = false;
		Assert.True(Menu.Run("Space/Upload Settings"));
		var created = Selection.activeObject as CreatorSettings;
		Assert.NotNull(created);
		Assert.Same(created, CreatorSettings.Stored);

		Selection.activeObject = null;
		Menu.Run("Space/Upload Settings");
		Assert.Same(created, Selection.activeObject);
	}
}
