/*
 * Renders each given virtual-good prefab in a dedicated screenshot scene and saves two PNGs beside
 * it, a full-size store image and a 96x96 icon, then assigns them to the prefab's icon fields. The
 * menu commands check the editor selection and pass the prefab components to GenerateScreenshots.
 * That method offers to save modified scenes and then runs SnapshotRoutine as an editor coroutine.
 * For each good, the routine frames an instance with FitToObject, waits some frames, and reads the
 * main camera's render texture. When every good is done, the callback reopens the scene that was
 * active before, or opens a new default scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cinemachine;
using space.ValviVik;
using UnityEditor;
using UnityEditor.SceneManagement;
using UnityEngine.SceneManagement;
using UnityEngine;

public class AutoScreenshotTool
{
	[MenuItem("Space/Tools/Debug/Screenshot Tool/Test Fitting")]
	public static void DebugFitter()
	{
		FitToObject(Selection.activeGameObject);
	}

	/// <summary>
	/// Deletes root objects named "Corner" left by an earlier call, then frames the bounds by
	/// filling the first CinemachineTargetGroup found with one new Corner per bounds corner. An
	/// extra center object, also named "Corner", becomes the virtual camera's Follow target and is
	/// removed on the next call.
	/// </summary>
	private static void FitToObject(GameObject obj)
	{
		var bounds = MiscHelpers.GetWorldBounds(obj);

		foreach (var x in SceneManager.GetActiveScene().GetRootGameObjects())
		{
			if (x.name == "Corner")
			{
				UnityEngine.Object.DestroyImmediate(x);
			}

		}
		var corners = MiscHelpers.GetBoundsCorners(bounds).Select(g =>
		{
			var c = new GameObject("Corner");
			c.transform.position = g;
			return c;
		});

		var cmx = UnityEngine.Object.FindObjectOfType<CinemachineTargetGroup>();
		// The Select above is lazy, so the Corner objects are created here, once, when ToArray
		// enumerates them.
		cmx.m_Targets = corners.Select(corner => new CinemachineTargetGroup.Target() { target = corner.transform }).ToArray();

		var obj2 = new GameObject("Corner");
		obj2.transform.position = bounds.center;
			
		UnityEngine.Object.FindObjectOfType<CinemachineVirtualCamera>().Follow = obj2.transform;
	}

	public static IEnumerator SnapshotRoutine(IEnumerable<VirtualGoodBaseInternal> vgs, Action onDone)
	{
		EditorSceneManager.OpenScene("Assets/Editor Default Resources/Teldevik/Internal/Screenshot Scene.unity");

		// Waits one editor update after opening the scene before using its objects.
		yield return null;

		GameObject vg = null;

		foreach (var good in vgs)
		{
			// Only one instance exists at a time; the previous good's copy is destroyed before the
			// next is made.
			if (vg != null)
			{
				UnityEngine.Object.DestroyImmediate(vg);
			}

			vg = UnityEngine.Object.Instantiate(good.gameObject);
			vg.transform.position = Vector3.zero;
			vg.transform.localScale = Vector3.one;
			vg.transform.rotation = Quaternion.identity;

			var bounds = MiscHelpers.GetWorldBounds(vg);

			// The closest point to a spot far below is on the bottom face, so floor is
			// bounds.min.y; e.g. center (2,1,3) with min y -0.5 shifts by (2,-0.5,3), putting the
			// center on x=z=0 and the base at y 0.
			var floor = bounds.ClosestPoint(new Vector3(0, -99999, 0)).y;
			vg.transform.position -= new Vector3(bounds.center.x, floor, bounds.center.z);

			FitToObject(vg);

			// Waits five editor updates after framing, and five more after rendering, before
			// pixels are read.
			for (int i = 0; i < 5; i++)
				yield return null;

			var cam = GameObject.Find("Main Camera").GetComponent<Camera>();
			cam.Render();
			for (int i = 0; i < 5; i++)
				yield return null;

			// The main camera must render into a target texture, whose size sets both textures'
			// size.
			var rt = cam.targetTexture;
			var pix = MiscHelpers.GetPixels32RT(rt);

			var tex = new Texture2D(rt.width, rt.height, TextureFormat.ARGB32, false, false);
			tex.SetPixels32(pix);
			tex.Apply();


			// A second texture from the same pixels is resized in place to 96x96 for the inventory
			// icon.
			var tex2 = new Texture2D(rt.width, rt.height, TextureFormat.ARGB32, false, false);
			tex2.SetPixels32(pix);
			tex2.Apply();
			TextureScale.Bilinear(tex2, 96, 96);

			var assetPath = AssetDatabase.GetAssetPath(good);
			// GenerateUniqueAssetPath gives a new name when a file already exists there, so a
			// rerun adds new PNGs rather than overwriting.
			var texPath = AssetDatabase.GenerateUniqueAssetPath(Path.Combine(Path.GetDirectoryName(assetPath), good.name + "_store.png"));
			var texPath2 = AssetDatabase.GenerateUniqueAssetPath(Path.Combine(Path.GetDirectoryName(assetPath), good.name + "_icon.png"));

			File.WriteAllBytes(texPath, tex.EncodeToPNG());
			File.WriteAllBytes(texPath2, tex2.EncodeToPNG());

			// Imports the written files so LoadAssetAtPath can find them.
			AssetDatabase.Refresh();

			good.ItemStoreIcon = AssetDatabase.LoadAssetAtPath<Texture2D>(texPath);
			good.ItemInventoryIcon = AssetDatabase.LoadAssetAtPath<Texture2D>(texPath2);

			// Marks the prefab changed so SaveAssets after the loop writes the new icon
			// references.
			EditorUtility.SetDirty(good);
		}

		if (vg != null)
		{
			UnityEngine.Object.DestroyImmediate(vg);
		}

		AssetDatabase.SaveAssets();

		if (onDone != null)
		{
			onDone();
		}
	}

	[MenuItem("Space/Virtual Goods/Take Screenshots of Virtual Good (Selected)")]
	public static void GenerateScreenshot()
	{
		var go = Selection.activeGameObject;
		// Accepts only a prefab or model prefab that carries VirtualGoodBaseInternal.
		if (go == null || go.GetComponent<VirtualGoodBaseInternal>() == null || !(PrefabUtility.GetPrefabType(go) == PrefabType.Prefab || PrefabUtility.GetPrefabType(go) == PrefabType.ModelPrefab))
		{
			EditorUtility.DisplayDialog("Missing components", "The selected object is either not a prefab or is missing the virtual good component.", "OK");
			return;
		}

		var targets = new GameObject[] { go };

		if (targets.Count() == 0)
		{
			EditorUtility.DisplayDialog("No virtual goods", "You did not select any objects containing virtual good components. Select items from the project panel to use this tool.", "OK");
		}

		GenerateScreenshots(targets.Select(target => target.GetComponent<VirtualGoodBaseInternal>()));
	}

	[MenuItem("Space/Virtual Goods/Take Screenshots for Selected Virtual Goods (Multiple)")]
	public static void GenerateScreenshots()
	{
		var targets = Selection.gameObjects.Where(g => g.GetComponent<VirtualGoodBaseInternal>() != null && (PrefabUtility.GetPrefabType(g) == PrefabType.Prefab || PrefabUtility.GetPrefabType(g) == PrefabType.ModelPrefab));

		if (targets.Count() == 0)
		{
			EditorUtility.DisplayDialog("No virtual goods", "You did not select any objects containing virtual good components. Select items from the project panel to use this tool.", "OK");
			return;
		}

		GenerateScreenshots(targets.Select(go => go.GetComponent<VirtualGoodBaseInternal>()));
	}

	public static void GenerateScreenshots(IEnumerable<VirtualGoodBaseInternal> vg)
	{
		// Captured before the screenshot scene replaces it; an unsaved scene gives an empty path,
		// and the callback then opens a new default scene.
		var currentScenePath = SceneManager.GetActiveScene().path;
		// If the user cancels the save prompt, no screenshots are taken.
		if (EditorSceneManager.SaveCurrentModifiedScenesIfUserWantsTo())
		{
			EditorCoroutine.start(SnapshotRoutine(vg, () => {
				if (!string.IsNullOrEmpty(currentScenePath))
				{
					EditorSceneManager.OpenScene(currentScenePath);
				}
				else
				{
					EditorSceneManager.NewScene(NewSceneSetup.DefaultGameObjects, NewSceneMode.Single);
				}
			})); 
		} 
	}
}
