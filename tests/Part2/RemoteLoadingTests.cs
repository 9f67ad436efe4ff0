/*
 * Places a cached lamp and an uncached tree. It then adds the tree to the cache mid-test to stand
 * in for its download landing. Both swapped objects must keep their placeholder's position, and
 * the tree also keeps its rotation and scale. The tree's URL has a fresh Guid so no earlier cache
 * entry can match it.
 */
using System.Collections.Generic;
using System.Linq;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A region's scene object as the scene loader places it (AssetLoader.PlaceSceneObject): a placeholder that swaps itself for the
// downloaded prefab at its place, at once when the prefab is cached, else once its download lands.
[Collection("PlayMode")]
public class RemoteLoadingTests
{
	/// <summary>
	/// The template sits under an inactive parent, so it is never found by Placed or active in the
	/// scene itself.
	/// </summary>
	static GameObject Prefab(string name)
	{
		var bundle = new GameObject(name + " bundle");
		bundle.SetActive(false);
		var prefab = new GameObject(name);
		prefab.transform.SetParent(bundle.transform);
		return prefab;
	}

	/// <summary>
	/// Matches an object named exactly as the URL that has no placeholder component, which is how
	/// the swapped-in instance is recognised.
	/// </summary>
	static GameObject Placed(string url) => Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == url && g.GetComponent<RemoteLoadingPrefabBaseInternal>() == null);

	[Fact]
	public void PlaceholdersSwapForTheirPrefabsWhenCachedAndWhenTheDownloadLands()
	{
		PlayMode.Reset();
		PlayMode.Pace = true;
		var cache = (IDictionary<string, Object>)typeof(AssetLoader).GetField("objectCache", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
		string lampUrl = Host.Server + "/assets/objects/lamp.bundle", treeUrl = Host.Server + "/assets/objects/tree-" + System.Guid.NewGuid() + ".bundle";
		cache[lampUrl] = Prefab("Lamp");

		AssetLoader.PlaceSceneObject(lampUrl, new Vector3(1, 0, 2), Quaternion.identity, 1);
		var tree = AssetLoader.PlaceSceneObject(treeUrl, new Vector3(5, 0, 5), Quaternion.Euler(0, 90, 0), 1);
		// The scale is changed after placement and is expected to carry over to the swapped
		// object.
		tree.transform.localScale = Vector3.one * 2;
		bool swapped = false;
		tree.GetComponent<RemoteLoadingPrefabBaseInternal>().OnSwapCompleted += () => swapped = true;
		PlayMode.Run(3);
		Assert.Equal(new Vector3(1, 0, 2), Placed(lampUrl).transform.position);
		Assert.Null(Placed(treeUrl));

		cache[treeUrl] = Prefab("Tree");
		PlayMode.RunUntil(() => swapped, 120);
		// The extra frame lets the destroyed placeholder compare equal to null.
		PlayMode.Frame();
		var placed = Placed(treeUrl);
		Assert.True(tree == null);
		Assert.Equal((new Vector3(5, 0, 5), 90f, Vector3.one * 2), (placed.transform.position, Mathf.Round(placed.transform.eulerAngles.y), placed.transform.localScale));
	}
}
