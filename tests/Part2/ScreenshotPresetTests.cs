/*
 * Registers built-in presets in Resources and checks ScreenshotManager.Preload. Composers must be
 * sorted by descending priority (Portrait 5 before Wide 1), each category must be loaded, and
 * OnRebuild must fire once. A second Preload must not duplicate the composers.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class ScreenshotPresetTests
{
	static T Preset<T>(string folder, string name) where T : Component
	{
		var go = new GameObject(name);
		Resources.Register("Screenshot/" + folder + "/" + name, go);
		return go.AddComponent<T>();
	}

	[Fact]
	public void BuiltInPresetsLoadFromResourcesWithComposersByPriority()
	{
		PlayMode.Reset();
		Preset<ScreenshotComposerBaseInternal>("Composers", "Wide").Priority = 1;
		Preset<ScreenshotComposerBaseInternal>("Composers", "Portrait").Priority = 5;
		Preset<ScreenshotFilterBaseInternal>("Filters", "Sepia");
		Preset<ScreenshotPoseBaseInternal>("Poses", "Wave");
		// The inventory is emptied so the lists are expected to hold only the registered presets.
		Session.Inventory.Clear();
		var manager = new ScreenshotManager();
		int rebuilds = 0;
		manager.OnRebuild = () => rebuilds++;

		manager.Preload();
		PlayMode.Run(3);
		Assert.Equal(new[] { "Portrait", "Wide" }, manager.Composers.Select(c => c.name));
		Assert.Equal("Sepia", manager.Filters.Single().name);
		Assert.Empty(manager.Layers);
		Assert.Equal("Wave", manager.Poses.Single().name);
		Assert.Equal(1, rebuilds);

		manager.Preload();
		Assert.Equal(2, manager.Composers.Count);
	}
}
