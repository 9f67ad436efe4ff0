/*
 * Tests the scene report in the region settings inspector. Eleven mesh colliders show as a count
 * with a warning. The Script List draws each script's mark as the label just before its name: a
 * check for RegenderNPC and a cross for the settings component. The first Select button should
 * select exactly the two objects carrying RegenderNPC, compared by name.
 */
using System.Linq;
using UnityEditor;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class SceneReportTests
{
	[Fact]
	public void ScriptListMarksUnsupportedScriptsAndSelectPicksTheirObjects()
	{
		PlayMode.Reset();
		var mirrors = new[] { new GameObject("Mirror A"), new GameObject("Mirror B") };
		foreach (var m in mirrors) m.AddComponent<RegenderNPC>();
		for (int i = 0; i < 11; i++) new GameObject("Rock " + i).AddComponent<MeshCollider>();
		var inspector = Editor.CreateEditor(new GameObject("Settings").AddComponent<SceneSaveSettingsBaseInternal>());
		void Pass() => GuiInput.RunPass(() => inspector.OnInspectorGUI());
		Pass();
		Assert.Contains(GUI.Drawn, c => c.Text == "Mesh Colliders: 11");
		Assert.Contains(GUI.Drawn, c => c.Text.StartsWith("You have a Mesh Colliders in the scene"));

		Assert.True(GuiInput.ClickButton("Script List"));
		Pass();
		var labels = GUI.Drawn.Where(c => c.Kind == "Label").Select(c => c.Text).ToList();
		Assert.Equal("✔", labels[labels.IndexOf("RegenderNPC") - 1]);
		Assert.Equal("✖", labels[labels.IndexOf("SceneSaveSettingsBaseInternal") - 1]);
		Assert.True(GuiInput.ClickButton("Select")); // the first row: RegenderNPC
		Pass();
		Assert.Equal(mirrors.OrderBy(m => m.name), Selection.objects.Cast<GameObject>().OrderBy(m => m.name));
	}
}
