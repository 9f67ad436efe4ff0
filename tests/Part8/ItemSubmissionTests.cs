/*
 * Submits virtual good prefabs through their inspector's Upload tab and checks what the curator
 * side and the log show: automatic submission of a new item, refusal of a locked content type or a
 * DDS texture before anything is created, a manual package export to a chosen folder, and a bulk
 * upload of several selected prefabs. Creator resets play mode and stores a key, Prefab saves a
 * textured good as a prefab asset, Open shows a fresh prefab's Upload tab, Click presses a button
 * and redraws, and Submit presses Automatic Submission.
 */
using System.Linq;
using space.ValviVik;
using SpaceDev.EditorOnly;
using UnityEditor;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class ItemSubmissionTests
{
	static void Creator()
	{
		PlayMode.Reset();
		CuratorStatusWindowTests.Curator("BO43KEY");
	}

	// A textured virtual good prefab that resumes a curator item.
	static VirtualGoodBaseInternal Prefab(string name, ContentType type, int resume)
	{
		var go = new GameObject(name);
		System.IO.Directory.CreateDirectory("Assets/Part8");
		// Every prefab shares this one PNG, rewritten on each call, as its main texture.
		System.IO.File.WriteAllBytes("Assets/Part8/paint.png", new Texture2D(8, 8).EncodeToPNG());
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { mainTexture = AssetDatabase.LoadAssetAtPath<Texture2D>("Assets/Part8/paint.png") };
		var good = go.AddComponent<VirtualGoodBaseInternal>();
		(good.Type, good.Category, good.ResumeID, good.DeveloperName) = (type, "Toys/Others", resume, "Ann");
		good.Description = new VirtualGoodDescription { Name = name, Brand = "Ann Designs" };
		return PrefabUtility.CreatePrefab("Assets/Part8/" + name + ".prefab", go, ReplacePrefabOptions.Default).GetComponent<VirtualGoodBaseInternal>();
	}

	// A virtual good prefab's inspector on its Upload tab.
	static (VirtualGoodBaseInternal, Editor) Open(string name, ContentType type)
	{
		Creator();
		var good = Prefab(name, type, 0);
		var inspector = Editor.CreateEditor(good);
		GuiInput.RunPass(() => inspector.OnInspectorGUI());
		Assert.True(GuiInput.ClickButton("Upload"));
		GuiInput.RunPass(() => inspector.OnInspectorGUI());
		return (good, inspector);
	}

	static void Click(Editor inspector, string button)
	{
		Assert.True(GuiInput.ClickButton(button));
		GuiInput.RunPass(() => inspector.OnInspectorGUI());
	}

	static VirtualGoodBaseInternal Submit(string name, ContentType type)
	{
		var (good, inspector) = Open(name, type);
		Click(inspector, "Automatic Submission\n(Uploads and submits the item to Curator)");
		return good;
	}

	[Fact]
	public void AutomaticSubmissionPackagesTheItemPrefabAndSubmitsIt()
	{
		int id = Submit("Kite", ContentType.Generic).ID; // a new curator item
		Assert.Contains(LogHistory.Entries, e => e.Message.StartsWith("Submitted item " + id + " to Curator, task T" + id + "-"));
		Assert.Contains(SubmissionService.GetItems(), i => i.id == id && i.product_name == "Kite" && i.status == "Pending");
	}

	[Fact]
	public void ALockedContentTypeIsRefusedBeforeAnyUpload()
	{
		var puppy = Submit("Puppy", ContentType.Pet);
		Assert.Contains(LogHistory.Entries, e => e.Message.StartsWith("[dialog] Unable to upload: This content type is locked."));
		Assert.Equal(0, puppy.ID); // never created nor submitted
	}

	[Fact]
	public void ADdsTextureIsRefusedBeforeAnyUpload()
	{
		var (sled, inspector) = Open("Sled", ContentType.Generic);
		var bark = new Texture2D(8, 8);
		// Saving the texture under a .dds path is what the check catches; the refusal comes before
		// any item is created, so the ID stays 0.
		AssetDatabase.CreateAsset(bark, "Assets/Part8/bark.dds");
		sled.GetComponent<MeshRenderer>().sharedMaterial.mainTexture = bark;
		Click(inspector, "Automatic Submission\n(Uploads and submits the item to Curator)");
		Assert.Contains(LogHistory.Entries, e => e.Message.StartsWith("[dialog] Unable to upload: Assets/Part8/bark.dds is in DDS format."));
		Assert.Equal(0, sled.ID);
	}

	[Fact]
	public void ManualExportWritesThePrefabAndItsAssetsAsAPackageInTheChosenFolder()
	{
		var (good, inspector) = Open("Drum", ContentType.Generic);
		var folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "part8-export");
		System.IO.Directory.CreateDirectory(folder);
		// Answers.Panel answers the folder picker with this folder; it is reset in finally so
		// later tests get no folder.
		UnityEditor.StandIn.Answers.Panel = folder;
		try
		{
			Assert.True(GuiInput.ClickButton("Export Package (Manual)"));
			GuiInput.RunPass(() => inspector.OnInspectorGUI());
		}
		finally { UnityEditor.StandIn.Answers.Panel = ""; }
		// A .unitypackage is a gzipped tar; each asset's entry named pathname holds its project
		// path, so the package must name the prefab and its texture.
		using var tar = new System.Formats.Tar.TarReader(new System.IO.Compression.GZipStream(System.IO.File.OpenRead(System.IO.Path.Combine(folder, "Original.unitypackage")), System.IO.Compression.CompressionMode.Decompress));
		var names = new System.Collections.Generic.List<string>();
		for (var e = tar.GetNextEntry(); e != null; e = tar.GetNextEntry())
			if (e.Name.EndsWith("pathname")) names.Add(new System.IO.StreamReader(e.DataStream).ReadToEnd());
		Assert.Equal(new[] { "Assets/Part8/Drum.prefab", "Assets/Part8/paint.png" }, names.OrderBy(n => n));
	}

	[Fact]
	public void BulkUploadOfSeveralSelectedItemsSubmitsEachValidOne()
	{
		Creator();
		var goods = new[] { Prefab("Flute", ContentType.Generic, 31), Prefab("Harp", ContentType.Generic, 32), Prefab("Gong", ContentType.Generic, 33) };
		goods[2].DeveloperName = "";
		var inspector = Editor.CreateEditor(goods);
		GuiInput.RunPass(() => inspector.OnInspectorGUI());
		// The button text counts the selected prefabs, three here.
		Click(inspector, "Upload 3 items");
		// Flute and Harp take their resume IDs 31 and 32; Gong, with no developer name, has errors
		// and keeps ID 0.
		Assert.Equal(new[] { 31, 32, 0 }, goods.Select(g => g.ID));
		Assert.Contains(LogHistory.Entries, e => e.Message == "The item Gong had errors, and could not be uploaded.");
	}
}
