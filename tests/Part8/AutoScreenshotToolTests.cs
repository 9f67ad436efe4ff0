/*
 * Drives the virtual-good screenshot menu items in play mode and checks what they leave behind:
 * icons assigned to each selected prefab and written as PNG files beside it, and a Cinemachine
 * target group and virtual camera framing the last object. ScreenshotScene builds the camera,
 * group and rig the tool looks up, and GoodPrefab saves a cube carrying a VirtualGoodBaseInternal
 * as a prefab asset in the given folder.
 */
using System;
using System.IO;
using System.Linq;
using Cinemachine;
using space.ValviVik;
using UnityEditor;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class AutoScreenshotToolTests
{
	// What the screenshot scene holds: the rendering camera, the target group and the virtual camera that frame the item.
	static void ScreenshotScene()
	{
		var cam = new GameObject("Main Camera").AddComponent<Camera>();
		// The store icon is expected at this render texture's 256×192 size, while the inventory
		// icon is 96×96.
		cam.targetTexture = new RenderTexture(256, 192, 24);
		new GameObject("Group").AddComponent<CinemachineTargetGroup>();
		new GameObject("Rig").AddComponent<CinemachineVirtualCamera>();
	}

	static GameObject GoodPrefab(string dir, string name)
	{
		var go = GameObject.CreatePrimitive(PrimitiveType.Cube);
		go.name = name;
		go.transform.position = new Vector3(5, 3, 1);
		go.AddComponent<VirtualGoodBaseInternal>();
		return PrefabUtility.CreatePrefab(dir + "/" + name + ".prefab", go, ReplacePrefabOptions.Default);
	}

	[Fact]
	public void IconsForSelectedVirtualGoodsAreWrittenBesideEachPrefabAndAssigned()
	{
		PlayMode.Reset();
		ScreenshotScene();
		// A random six-character suffix keeps each run's folder apart; the folder is deleted at
		// the end.
		string dir = "Assets/Part8 Icons " + Guid.NewGuid().ToString("N").Substring(0, 6);
		var table = GoodPrefab(dir, "Table");
		var stool = GoodPrefab(dir, "Stool");
		// A plain GameObject is selected along with the two goods; only the goods are checked for
		// icons.
		Selection.objects = new UnityEngine.Object[] { table, stool, new GameObject("Not a good") };
		Assert.True(UnityEditor.StandIn.Menu.Run("Space/Virtual Goods/Take Screenshots for Selected Virtual Goods (Multiple)"));
		PlayMode.Run(40);

		foreach (var good in new[] { table, stool }.Select(p => p.GetComponent<VirtualGoodBaseInternal>()))
		{
			Assert.Equal((256, 192), (good.ItemStoreIcon.width, good.ItemStoreIcon.height));
			Assert.Equal((96, 96), (good.ItemInventoryIcon.width, good.ItemInventoryIcon.height));
			Assert.True(File.Exists(dir + "/" + good.name + "_icon.png"));
		}
		// The last item was framed standing on the floor at the origin: eight corners and a centre to follow.
		var targets = UnityEngine.Object.FindObjectOfType<CinemachineTargetGroup>().m_Targets;
		Assert.Equal(8, targets.Length);
		// The cube was placed at (5, 3, 1) yet is framed standing on the floor at the origin: a
		// unit cube's corners reach down to y 0 and its centre sits at y 0.5.
		Assert.Equal(0f, targets.Min(t => t.target.position.y), 3);
		Assert.Equal(new Vector3(0, 0.5f, 0), UnityEngine.Object.FindObjectOfType<CinemachineVirtualCamera>().Follow.position);
		Directory.Delete(dir, true);
	}

	[Fact]
	public void ASelectedObjectThatIsNotAVirtualGoodPrefabIsRefused()
	{
		PlayMode.Reset();
		ScreenshotScene();
		var loose = new GameObject("Loose");
		loose.AddComponent<VirtualGoodBaseInternal>();
		Selection.activeGameObject = loose;
		UnityEditor.StandIn.Menu.Run("Space/Virtual Goods/Take Screenshots of Virtual Good (Selected)");
		PlayMode.Run(40);
		// The object has the component but is not a prefab asset, so no store icon is set.
		Assert.Null(loose.GetComponent<VirtualGoodBaseInternal>().ItemStoreIcon);
	}

	[Fact]
	public void TestFittingFramesTheSelectedObjectWhereItStands()
	{
		PlayMode.Reset();
		ScreenshotScene();
		var crate = GameObject.CreatePrimitive(PrimitiveType.Cube);
		crate.transform.position = new Vector3(4, 2, 0);
		Selection.activeGameObject = crate;
		Assert.True(UnityEditor.StandIn.Menu.Run("Space/Tools/Debug/Screenshot Tool/Test Fitting"));
		Assert.Equal(8, UnityEngine.Object.FindObjectOfType<CinemachineTargetGroup>().m_Targets.Length);
		Assert.Equal(new Vector3(4, 2, 0), UnityEngine.Object.FindObjectOfType<CinemachineVirtualCamera>().Follow.position);

		var tower = GameObject.CreatePrimitive(PrimitiveType.Cube);
		tower.transform.localScale = new Vector3(1, 6, 1);
		Selection.activeGameObject = tower;
		UnityEditor.StandIn.Menu.Run("Space/Tools/Debug/Screenshot Tool/Test Fitting");
		var ys = UnityEngine.Object.FindObjectOfType<CinemachineTargetGroup>().m_Targets.Select(t => t.target.position.y).ToArray();
		// A unit cube scaled to 6 high at the origin spans y -3 to 3, and those are the lowest and
		// highest target corners.
		Assert.Equal((-3f, 3f), (ys.Min(), ys.Max()));
	}
}
