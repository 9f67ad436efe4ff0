using UnityEditor;
using UnityEngine;

// The menu items that a new Teldevik scene runs by name: a spawn landmark at the origin, and the scene's settings object.
public static class SceneStartMenus
{
	[MenuItem("GameObject/Create Other/Landmark (at Zero)")]
	public static void CreateLandmarkAtZero()
	{
		var go = new GameObject("Landmark");
		go.transform.position = Vector3.zero;
		MiscEditorHelpers.AddDerivedType<LandmarkBehaviourBaseInternal>(go, "LandmarkBehaviour").Name = "Landmark";
		Selection.activeGameObject = go;
	}

	[MenuItem("Space/Scene Settings")]
	public static void SelectSceneSettings()
	{
		var settings = Object.FindObjectOfType<SceneSaveSettingsBaseInternal>();
		if(settings == null)
			settings = MiscEditorHelpers.AddDerivedType<SceneSaveSettingsBaseInternal>(new GameObject("Scene Settings"), "SceneSaveSettings");
		Selection.activeGameObject = settings.gameObject;
	}
}
