/*
 * Tests the snapshot menu commands by the image files they write. Pictures points My Pictures at a
 * per-process temp folder, so each run sees only its own files. Shots compares the folder's file
 * list before and after one menu run, reads the size of each new image and deletes it. Scene view
 * shots use the scene view's size, doubled for 2x, and the main camera's pixel size when no scene
 * view is active. The character turnaround writes 36 shots, and game view shots go to the path
 * chosen in the save panel.
 */
using System;
using System.IO;
using System.Linq;
using UnityEditor;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class SnapshotTests
{
	// The user's My Pictures folder, one of this test run's own (test runs of other checkouts share the machine's).
	static readonly string Pictures = OwnPictures();

	static string OwnPictures()
	{
		var config = Path.Combine(Path.GetTempPath(), "tests-config-" + Environment.ProcessId);
		Directory.CreateDirectory(config);
		// .NET on Linux resolves My Pictures from XDG_PICTURES_DIR in user-dirs.dirs under
		// XDG_CONFIG_HOME, so both must be set before GetFolderPath; the Create option makes the
		// folder exist.
		File.WriteAllText(Path.Combine(config, "user-dirs.dirs"), "XDG_PICTURES_DIR=\"" + Path.Combine(config, "Pictures") + "\"\n");
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
		return Environment.GetFolderPath(Environment.SpecialFolder.MyPictures, Environment.SpecialFolderOption.Create);
	}

	// Runs the menu and returns the sizes of the images it wrote to My Pictures (which are then removed).
	static (int w, int h, string name)[] Shots(string menu)
	{
		var before = Directory.GetFiles(Pictures).ToHashSet();
		Assert.True(UnityEditor.StandIn.Menu.Run(menu));
		// Only files absent before the run count, sorted by name so the order is stable.
		var made = Directory.GetFiles(Pictures).Where(f => !before.Contains(f)).OrderBy(f => f).ToArray();
		// LoadImage replaces the 2x2 size with the image's own width and height.
		var sizes = made.Select(f => { var t = new Texture2D(2, 2); t.LoadImage(File.ReadAllBytes(f)); return (t.width, t.height, Path.GetFileName(f)); }).ToArray();
		foreach (var f in made) File.Delete(f);
		return sizes;
	}

	[Fact]
	public void SceneViewSnapshotsRenderTheSceneCameraOrTheMainCameraAtTwiceTheSize()
	{
		PlayMode.Reset();
		var view = EditorWindow.GetWindow<SceneView>();
		view.position = new Rect(0, 0, 320, 200);
		view.camera = new GameObject("SceneCamera").AddComponent<Camera>();
		SceneView.lastActiveSceneView = view;

		var jpg = Shots("Space/Tools/Snapshot/Scene View/Snapshot 2x...").Single();
		Assert.Equal((640, 400), (jpg.w, jpg.h));
		Assert.Matches(@"^Unity-\d{17}\.jpg$", jpg.name);
		Assert.Equal((320, 200), Shots("Space/Tools/Snapshot/Scene View/Snapshot...").Select(s => (s.w, s.h)).Single());
		Assert.EndsWith(".png", Shots("Space/Tools/Snapshot/Scene View/Snapshot 2x PNG with Alpha...").Single().name);

		SceneView.lastActiveSceneView = null;
		view.Close();
		// With no last active scene view, the 2x PNG command must fall back to this camera and
		// double its pixel size.
		CameraManager.MainCamera = new GameObject("Main Camera").AddComponent<Camera>();
		var png = Shots("Space/Tools/Snapshot/Scene View/Snapshot 2x PNG ...").Single();
		Assert.Equal((CameraManager.MainCamera.pixelWidth * 2, CameraManager.MainCamera.pixelHeight * 2), (png.w, png.h));
		CameraManager.MainCamera = null;
	}

	[Fact]
	public void CharacterTurnaroundTakes36ShotsSizedToTheCharacter()
	{
		PlayMode.Reset();
		CameraManager.MainCamera = new GameObject("Main Camera").AddComponent<Camera>();
		var character = new GameObject("Avatar");
		character.AddComponent<Animator>();
		var spine = new GameObject("Spine");
		spine.transform.parent = character.transform;
		spine.transform.localPosition = new Vector3(0, 1, 0);
		var body = new GameObject("Body").AddComponent<SkinnedMeshRenderer>();
		body.transform.parent = character.transform;
		// The body mesh spans 0.4 wide and 1.8 tall, so the character is taller than wide, as the
		// size check below expects.
		body.sharedMesh = new Mesh { vertices = new[] { new Vector3(-0.2f, 0, -0.1f), new Vector3(0.2f, 1.8f, 0.1f), new Vector3(0, 0.9f, 0) }, triangles = new[] { 0, 1, 2 } };

		Selection.activeGameObject = null;
		LogHistory.Clear();
		Assert.Empty(Shots("Space/Tools/Snapshot/Scene View/Snapshot Character 2x..."));
		Assert.Contains(LogHistory.Entries, e => e.Type == LogType.Error && e.Message == "Select a active character first");

		Selection.activeGameObject = character;
		var shots = Shots("Space/Tools/Snapshot/Scene View/Snapshot Character 2x...");
		Assert.Equal(36, shots.Length);
		Assert.All(shots, s => Assert.StartsWith("Character-", s.name));
		// A standing figure is taller than wide: full height, narrower width.
		Assert.All(shots, s => Assert.True(s.h == 1024 && s.w < 1024 && s.w > 0, s.w + "x" + s.h));
		CameraManager.MainCamera = null;
	}

	[Fact]
	public void GameViewSnapshotsSaveWhereTheUserChoseAtTheChosenScale()
	{
		PlayMode.Reset();
		string file = Path.Combine(Path.GetTempPath(), "part8-game-" + Guid.NewGuid().ToString("N") + ".png");
		UnityEditor.StandIn.Answers.Panel = file;
		UnityEditor.StandIn.Menu.Run("Space/Tools/Snapshot/Game View/4x Rez Snapshot...");
		var t = new Texture2D(2, 2);
		t.LoadImage(File.ReadAllBytes(file));
		Assert.Equal((Screen.width * 4, Screen.height * 4), (t.width, t.height));
		File.Delete(file);

		// With an empty panel path the plain Snapshot command must not recreate the file deleted
		// above.
		UnityEditor.StandIn.Answers.Panel = "";
		UnityEditor.StandIn.Menu.Run("Space/Tools/Snapshot/Game View/Snapshot...");
		Assert.False(File.Exists(file));
	}
}
