using space.ValviVik;
using SpaceDev.EditorOnly;
using UnityEditor;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class ItemSubmissionTests
{
	// A virtual good prefab's inspector, Upload tab, "Automatic Submission" clicked while the curator takes the package.
	static VirtualGoodBaseInternal Submit(string name, ContentType type)
	{
		PlayMode.Reset();
		var creator = ScriptableObject.CreateInstance<CreatorSettings>();
		creator.CuratorAPIKey = "KEY9";
		AssetDatabase.CreateAsset(creator, "Assets/Editor Default Resources/Space Upload Settings.asset");
		var go = new GameObject(name);
		var good = go.AddComponent<VirtualGoodBaseInternal>();
		(good.Type, good.Category, good.ResumeID, good.DeveloperName) = (type, "Toys/Others", 21, "Ann"); // resumes curator item 21
		good.Description = new VirtualGoodDescription { Name = name, Brand = "Ann Designs" };
		var prefab = PrefabUtility.CreatePrefab("Assets/Part8/" + name + ".prefab", go, ReplacePrefabOptions.Default);
		var inspector = Editor.CreateEditor(prefab.GetComponent<VirtualGoodBaseInternal>());
		GuiInput.RunPass(() => inspector.OnInspectorGUI());
		Assert.True(GuiInput.ClickButton("Upload"));
		GuiInput.RunPass(() => inspector.OnInspectorGUI());
		var old = CuratorRequest.BaseUrl;
		using (CuratorStatusWindowTests.Curator("{\"id\":21,\"task\":\"T5\"}", "/api/items/submit"))
		{
			CuratorRequest.BaseUrl = EditorPrefs.GetString("CuratorAddress");
			try
			{
				Assert.True(GuiInput.ClickButton("Automatic Submission\n(Uploads and submits the item to Curator)"));
				GuiInput.RunPass(() => inspector.OnInspectorGUI());
			}
			finally { CuratorRequest.BaseUrl = old; }
		}
		return prefab.GetComponent<VirtualGoodBaseInternal>();
	}

	[Fact]
	public void AutomaticSubmissionPackagesTheItemPrefabAndSubmitsIt()
	{
		Assert.Equal(21, Submit("Kite", ContentType.Generic).ID);
		Assert.Contains(LogHistory.Entries, e => e.Message == "Submitted item 21 to Curator, task T5");
	}

	[Fact]
	public void ALockedContentTypeIsRefusedBeforeAnyUpload()
	{
		var puppy = Submit("Puppy", ContentType.Pet);
		Assert.Contains(LogHistory.Entries, e => e.Message.StartsWith("[dialog] Unable to upload: This content type is locked."));
		Assert.Equal(0, puppy.ID); // never resumed nor submitted
	}
}
