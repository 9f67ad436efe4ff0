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
		var creator = ScriptableObject.CreateInstance<CreatorSettings>();
		creator.CuratorAPIKey = "KEY9";
		AssetDatabase.CreateAsset(creator, "Assets/Editor Default Resources/Space Upload Settings.asset");
		new GameObject("Spawn").AddComponent<LandmarkBehaviourBaseInternal>().SpawnPoint = true;
		var settings = new GameObject("Harbour").AddComponent<SceneSaveSettingsBaseInternal>();
		var good = settings.gameObject.AddComponent<VirtualGoodBaseInternal>();
		(good.ID, good.Type, good.NotForSale) = (9, ContentType.Region, true);
		settings.RegionIDSaved = 314; // its URL reserved
		Lightmapping.giWorkflowMode = Lightmapping.GIWorkflowMode.OnDemand; // lightmaps built by hand
		var inspector = Editor.CreateEditor(settings);
		GuiInput.RunPass(() => inspector.OnInspectorGUI());
		var old = CuratorRequest.BaseUrl;
		using (CuratorStatusWindowTests.Curator("{\"id\":9,\"task\":\"T77\"}", "/api/items/submit"))
		{
			CuratorRequest.BaseUrl = EditorPrefs.GetString("CuratorAddress");
			try
			{
				Assert.True(GuiInput.ClickButton("Automatic Submission\n(Uploads and submits the item to Curator)"));
				GuiInput.RunPass(() => inspector.OnInspectorGUI());
			}
			finally { CuratorRequest.BaseUrl = old; }
		}
		Assert.Contains(LogHistory.Entries, e => e.Message == "Submitted item 9 to Curator, task T77");
	}
}
