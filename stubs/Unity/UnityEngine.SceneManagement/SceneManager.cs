// Part of the Unity engine stand-in: one open scene, "Main", holding the root objects; no scene is in the build settings, so loading one logs Unity's error and stays.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement {
	/// <summary>
	/// A Scene is only a handle, looked up in the static scene list on each call. Root objects
	/// count as in the first listed scene unless moved. DontDestroyOnLoad roots belong to no scene,
	/// where Unity keeps them in a scene of their own.
	/// </summary>
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene {
		internal int handle;
		internal SceneManager.Data Info { get { return SceneManager.Find(handle); } }
		public string name { get { var d = Info; return d != null ? d.name : null; } }
		public string path { get { var d = Info; return d != null ? d.path : null; } }
		public int buildIndex { get { var d = Info; return d != null ? d.buildIndex : -1; } }
		public bool isLoaded { get { var d = Info; return d != null && d.loaded; } }
		public bool IsValid() { return Info != null; }
		public int rootCount { get { return GetRootGameObjects().Length; } }
		public GameObject[] GetRootGameObjects() {
			int h = handle;
			if (Info == null) return new GameObject[0];
			return PlayMode.AllGameObjects().Where(g => g.transform.parent == null && !g.m_dontDestroyOnLoad && SceneManager.SceneOf(g) == h).ToArray();
		}
		public override int GetHashCode() { return handle; }
		public override bool Equals(object other) { return other is Scene && ((Scene)other).handle == handle; }
		public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }
		public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }
	}

	public class SceneManager {
		internal class Data { public int handle; public string name, path; public int buildIndex; public bool loaded; }
		static readonly List<Data> scenes = new List<Data> { new Data { handle = 1, name = "Main", path = "Assets/Main.unity", buildIndex = 0, loaded = true } };
		static readonly Dictionary<GameObject, int> moved = new Dictionary<GameObject, int>();
		static int active = 1, nextHandle = 2;

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene> sceneUnloaded;
		public static event UnityAction<Scene, Scene> activeSceneChanged;

		internal static Data Find(int handle) { return scenes.FirstOrDefault(s => s.handle == handle); }
		internal static int SceneOf(GameObject go) { int h; return moved.TryGetValue(go.transform.root.gameObject, out h) && Find(h) != null ? h : scenes[0].handle; }

		public static int sceneCount { get { return scenes.Count; } }
		/// <summary>
		/// Always 0, so every LoadScene and LoadSceneAsync here only logs the error, and
		/// sceneLoaded is never raised.
		/// </summary>
		public static int sceneCountInBuildSettings { get { return 0; } }
		public static Scene GetActiveScene() { return new Scene { handle = active }; }
		public static Scene GetSceneAt(int index) {
			if (index < 0 || index >= scenes.Count) throw new ArgumentException("Index out of range: " + index);
			return new Scene { handle = scenes[index].handle };
		}
		public static Scene[] GetAllScenes() { return scenes.Select(s => new Scene { handle = s.handle }).ToArray(); }
		public static Scene GetSceneByName(string name) { var d = scenes.FirstOrDefault(s => s.name == name || s.path == name); return new Scene { handle = d != null ? d.handle : 0 }; }
		public static bool SetActiveScene(Scene scene) {
			if (!scene.isLoaded) return false;
			var old = GetActiveScene();
			active = scene.handle;
			if (old != scene && activeSceneChanged != null) activeSceneChanged(old, scene);
			return true;
		}
		public static Scene CreateScene(string sceneName) {
			var d = new Data { handle = nextHandle++, name = sceneName, path = "", buildIndex = -1, loaded = true };
			scenes.Add(d);
			return new Scene { handle = d.handle };
		}
		public static void MoveGameObjectToScene(GameObject go, Scene scene) {
			// A null object or an invalid scene returns silently, where Unity throws, and a child
			// object moves its whole root, where Unity rejects objects that are not roots.
			if (go == null || !scene.IsValid()) return;
			moved[go.transform.root.gameObject] = scene.handle;
		}

		static void Fail(string sceneName) {
			Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.\nTo add a scene to the build settings use the menu File->Build Settings...");
		}
		static void Fail(int index) {
			Debug.LogError("Scene with build index: " + index + " couldn't be loaded because it has not been added to the build settings.\nTo add a scene to the build settings use the menu File->Build Settings...");
		}
		public static void LoadScene(string sceneName) { Fail(sceneName); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Fail(sceneName); }
		public static void LoadScene(int sceneBuildIndex) { Fail(sceneBuildIndex); }
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Fail(sceneBuildIndex); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { Fail(sceneName); return Done(); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { Fail(sceneBuildIndex); return Done(); }
		public static AsyncOperation UnloadSceneAsync(Scene scene) {
			var d = scene.Info;
			if (d == null || scenes.Count < 2) { Debug.LogError("Unloading the last loaded scene " + (d != null ? d.path : "") + "(" + (d != null ? d.name : "") + "), is not supported. Please use SceneManager.LoadScene()/EditorSceneManager.OpenScene() to switch to another scene."); return null; }
			foreach (var root in scene.GetRootGameObjects()) Object.DestroyImmediate(root);
			scenes.Remove(d); d.loaded = false;
			if (active == d.handle) SetActiveScene(new Scene { handle = scenes[0].handle });
			if (sceneUnloaded != null) sceneUnloaded(scene);
			return Done();
		}
		static AsyncOperation Done() { var op = new AsyncOperation(); op.StandInComplete(); return op; }
	}
}
