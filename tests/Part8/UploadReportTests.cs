/*
 * Builds three noisy PNG textures of different sizes, each used by a scene object, and deletes one
 * of them from disk. A settings inspector's Filesize Inspector button then opens a window listing
 * the upload's largest files. The test reads its labels in draw order and expects the largest
 * first, with missing and tiny files shown as 0KB.
 */
using System.IO;
using System.Linq;
using UnityEditor;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class UploadReportTests
{
	/// <summary>
	/// Whole kilobytes by integer division, so 5000 bytes gives "4KB".
	/// </summary>
	static string Kb(string name) => new FileInfo($"Assets/Part8/{name}.png").Length / 1024 + "KB";

	[Fact]
	public void FilesizeInspectorListsTheScenesUploadFilesLargestFirst()
	{
		PlayMode.Reset();
		Directory.CreateDirectory("Assets/Part8");
		// A fixed seed gives the same pixels each run, and random pixels keep PNG compression from
		// shrinking files, so size follows dimensions.
		var random = new System.Random(1);
		foreach (var (name, size) in new[] { ("pebble", 32), ("cliff", 256), ("moss", 16) })
		{
			var tex = new Texture2D(size, size);
			tex.SetPixels32(Enumerable.Range(0, size * size).Select(_ => new Color32((byte)random.Next(256), (byte)random.Next(256), (byte)random.Next(256), 255)).ToArray());
			File.WriteAllBytes($"Assets/Part8/{name}.png", tex.EncodeToPNG());
			new GameObject(name).AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { mainTexture = AssetDatabase.LoadAssetAtPath<Texture2D>($"Assets/Part8/{name}.png") };
		}
		File.Delete("Assets/Part8/moss.png");   // a dependency no longer on disk
		// The scene file is only nine bytes, so it also shows as 0KB.
		File.WriteAllText("Assets/Main.unity", "%YAML 1.1"); // the saved scene
		try
		{
			var inspector = Editor.CreateEditor(new GameObject("Settings").AddComponent<SceneSaveSettingsBaseInternal>());
			GuiInput.RunPass(() => inspector.OnInspectorGUI());
			Assert.True(GuiInput.ClickButton("Filesize Inspector (Upload)"));
			GuiInput.RunPass(() => inspector.OnInspectorGUI());
		}
		finally { File.Delete("Assets/Main.unity"); }
		GuiInput.RunPass(UnityEditor.StandIn.Menu.DrawWindows);
		// Labels before the "Largest Files" heading belong to other windows and are skipped.
		var labels = GUI.Drawn.Where(c => c.Kind == "Label").Select(c => c.Text).SkipWhile(t => t != "Largest Files").ToList();
		Assert.Equal(new[] { "Largest Files", "Assets/Part8/cliff.png", Kb("cliff"), "Assets/Part8/pebble.png", Kb("pebble"), "Assets/Main.unity", "0KB", "Assets/Part8/moss.png", "0KB" }, labels);
		EditorWindow.GetWindow<SceneSaveSettingsEditorBaseInternal.LargestFilesWin>().Close();
	}
}
