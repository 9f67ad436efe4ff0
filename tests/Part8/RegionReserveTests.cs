/*
 * Tests reserving a region URL from the region settings inspector. Reserve resets play mode, sets
 * up a curator account, gives the object a virtual good with ID 9, types the URL and clicks
 * Reserve, then draws twice more so the reply shows. "harbour" should succeed with region 301 and
 * a Live button that opens it. "plaza" should be refused with the server's error.
 */
using System.Linq;
using space.ValviVik;
using SpaceDev.EditorOnly;
using UnityEditor;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class RegionReserveTests
{
	// The region's inspector, with the URL typed and "Reserve" clicked while the curator answers the allocation.
	static (SceneSaveSettingsBaseInternal, Editor) Reserve(string url)
	{
		PlayMode.Reset();
		CuratorStatusWindowTests.Curator("BO43KEY");
		var settings = new GameObject("Harbour").AddComponent<SceneSaveSettingsBaseInternal>();
		settings.gameObject.AddComponent<VirtualGoodBaseInternal>().ID = 9; // the curator item exists
		var inspector = Editor.CreateEditor(settings);
		GuiInput.RunPass(() => inspector.OnInspectorGUI());
		// The index counts the text fields drawn before the control showing the portal address, so
		// it picks the first text field from that control on.
		GuiInput.FocusField(GUI.Drawn.TakeWhile(c => c.Text != "http://go.region-portal.example/").Count(c => c.Kind == "TextField"));
		GuiInput.Type(url);
		GuiInput.RunPass(() => inspector.OnInspectorGUI());
		Assert.True(GuiInput.ClickButton("Reserve"));
		GuiInput.RunPass(() => inspector.OnInspectorGUI());
		GuiInput.RunPass(() => inspector.OnInspectorGUI());
		return (settings, inspector);
	}

	[Fact]
	public void ReserveAllocatesTheTypedRegionUrlAndOffersPreviewAndLive()
	{
		var (settings, inspector) = Reserve("harbour");
		Assert.Equal((301, "harbour"), (settings.RegionIDSaved, settings.RegionURLSaved));
		Assert.Contains(GUI.Drawn, c => c.Text == "Reserved a URL (harbour)");
		Assert.True(GuiInput.ClickButton("Live"));
		GuiInput.RunPass(() => inspector.OnInspectorGUI());
		Assert.Contains(LogHistory.Entries, e => e.Message == "Application.OpenURL: http://go.region-portal.example/harbour");
	}

	[Fact]
	public void ATakenUrlShowsTheServersErrorsAndReservesNothing()
	{
		var (settings, _) = Reserve("plaza");
		Assert.Equal(0, settings.RegionIDSaved);
		Assert.Contains(GUI.Drawn, c => c.Text == "Not reserved");
		Assert.Contains(LogHistory.Entries, e => e.Message.StartsWith("[dialog] An error ocurred: Errors from server:\n - URL already taken"));
	}
}
