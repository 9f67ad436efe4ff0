/*
 * Runs automatic submission from the region settings inspector with a curator account, a spawn
 * landmark and a not-for-sale region good with ID 9 in place. One click and one pass should log
 * the submission of item 9 and leave it pending in SubmissionService.
 */
using space.ValviVik;
using SpaceDev.EditorOnly;
using UnityEditor;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class RegionSubmissionTests
{
	[Fact]
	public void AutomaticSubmissionValidatesPackagesAndSubmitsTheRegion()
	{
		PlayMode.Reset();
		CuratorStatusWindowTests.Curator("BO43KEY");
		new GameObject("Spawn").AddComponent<LandmarkBehaviourBaseInternal>().SpawnPoint = true;
		var settings = new GameObject("Harbour").AddComponent<SceneSaveSettingsBaseInternal>();
		var good = settings.gameObject.AddComponent<VirtualGoodBaseInternal>();
		(good.ID, good.Type, good.NotForSale) = (9, ContentType.Region, true);
		settings.RegionIDSaved = 314; // its URL reserved
		Lightmapping.giWorkflowMode = Lightmapping.GIWorkflowMode.OnDemand; // lightmaps built by hand
		var inspector = Editor.CreateEditor(settings);
		GuiInput.RunPass(() => inspector.OnInspectorGUI());
		Assert.True(GuiInput.ClickButton("Automatic Submission\n(Uploads and submits the item to Curator)"));
		GuiInput.RunPass(() => inspector.OnInspectorGUI());
		Assert.Contains(LogHistory.Entries, e => e.Message.StartsWith("Submitted item 9 to Curator, task T9-"));
		Assert.Contains(SubmissionService.GetItems(), i => i.id == 9 && i.status == "Pending");
	}
}
