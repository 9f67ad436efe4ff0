// Part of the Unity engine stand-in (editor side).
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityEditor.SceneManagement
{
	public enum NewSceneSetup { EmptyScene = 0, DefaultGameObjects = 1 }
	public enum NewSceneMode { Single = 0, Additive = 1 }

	// Scenes are not written to disk by the stand-in: saving succeeds and logs, opening goes through SceneManager.
	public sealed class EditorSceneManager
	{
		public static Scene GetActiveScene() { return SceneManager.GetActiveScene(); }

		/// <summary>
		/// Reuses the active scene, emptied in Single mode, where Unity makes a new scene.
		/// </summary>
		public static Scene NewScene(NewSceneSetup setup, NewSceneMode mode)
		{
			var scene = SceneManager.GetActiveScene();
			if (mode == NewSceneMode.Single)
				foreach (var root in scene.GetRootGameObjects()) Object.DestroyImmediate(root);
			if (setup == NewSceneSetup.DefaultGameObjects)
			{
				var cam = new GameObject("Main Camera");
				cam.tag = "MainCamera";
				cam.AddComponent<Camera>();
				var light = new GameObject("Directional Light").AddComponent<Light>();
				light.type = LightType.Directional;
				light.transform.eulerAngles = new Vector3(50f, -30f, 0f);
			}
			return scene;
		}

		public static Scene OpenScene(string scenePath)
		{
			// LoadScene finishes on the next frame, so the old scene is returned, unlike Unity.
			SceneManager.LoadScene(scenePath);
			return SceneManager.GetActiveScene();
		}

		public static bool SaveScene(Scene scene) { Debug.Log("[stand-in] scene saved (not written): " + scene.name); return true; }
		public static bool SaveOpenScenes() { return SaveScene(SceneManager.GetActiveScene()); }
		public static bool SaveCurrentModifiedScenesIfUserWantsTo() { return true; }
		public static bool MarkSceneDirty(Scene scene) { return scene.IsValid(); }
	}
}
