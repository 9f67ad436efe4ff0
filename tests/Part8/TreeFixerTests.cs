/*
 * Checks two tree menu commands on simple generated trees. "Set Trees to Detail Layers" should
 * move only the short trees to the NotImportant layer, judged by their scaled height. "Setup Trees
 * for Probes" should make every tree lightmap-static with a lightmap scale of 0 and light-probe
 * lighting. It should also give small trees one probe, and give tall trees five probes plus a
 * shared anchor. PlayMode.Reset at the start of each test clears the shared world.
 */
using UnityEditor;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class TreeFixerTests
{
	// A tree whose mesh is `height` metres tall.
	static Tree MakeTree(string name, float height, float scale = 1)
	{
		var go = new GameObject(name);
		go.transform.localScale = Vector3.one * scale;
		// The vertices run from y = 0 to y = height, so the mesh bounds are exactly `height` tall.
		var mesh = new Mesh { vertices = new[] { Vector3.zero, new Vector3(1, height, 0), new Vector3(0, 0, 1) }, triangles = new[] { 0, 1, 2 } };
		go.AddComponent<MeshFilter>().sharedMesh = mesh;
		go.AddComponent<MeshRenderer>();
		return go.AddComponent<Tree>();
	}

	[Fact]
	public void SetTreesToDetailLayersMovesTreesUnderFiveMetres()
	{
		PlayMode.Reset();
		var bush = MakeTree("Bush", 2);
		var oak = MakeTree("Oak", 8);
		// 8 m at scale 0.5 gives 4 m in the world, so this tree counts as short even though its
		// mesh matches the oak's.
		var scaledDown = MakeTree("Sapling", 8, 0.5f);
		int notImportant = LayerMask.NameToLayer("NotImportant");
		// NameToLayer returns -1 for an undefined layer, so this check makes the layer assertions
		// below meaningful.
		Assert.True(notImportant >= 0);

		UnityEditor.StandIn.Menu.Run("Space/Tools/Content/Set Trees to Detail Layers");

		Assert.Equal(notImportant, bush.gameObject.layer);
		Assert.Equal(notImportant, scaledDown.gameObject.layer);
		Assert.Equal(0, oak.gameObject.layer);
	}

	[Fact]
	public void SetupTreesForProbesMakesTreesStaticAndGivesEachAProbeGroup()
	{
		PlayMode.Reset();
		var bush = MakeTree("Bush", 2);
		var oak = MakeTree("Oak", 8);

		UnityEditor.StandIn.Menu.Run("Space/Tools/Content/Special/Setup Trees for Probes");

		foreach (var t in new[] { bush, oak })
		{
			Assert.True(GameObjectUtility.AreStaticEditorFlagsSet(t.gameObject, StaticEditorFlags.LightmapStatic));
			Assert.Equal(0f, new SerializedObject(t.GetComponent<Renderer>()).FindProperty("m_ScaleInLightmap").floatValue);
			Assert.True(t.GetComponent<Renderer>().useLightProbes);
		}
		Assert.Single(bush.GetComponentInChildren<LightProbeGroup>().probePositions);
		Assert.Null(bush.GetComponent<Renderer>().probeAnchor);
		Assert.Equal(5, oak.GetComponentInChildren<LightProbeGroup>().probePositions.Length);
		// 8.1 sits just above the 8 m top of the oak's mesh.
		Assert.Equal(new Vector3(0, 8.1f, 0), oak.GetComponentInChildren<LightProbeGroup>().probePositions[0]);
		Assert.Equal("Tree Anchor - Big", oak.GetComponent<Renderer>().probeAnchor.name);

		// A second run adds no second probe group.
		UnityEditor.StandIn.Menu.Run("Space/Tools/Content/Special/Setup Trees for Probes");
		Assert.Single(oak.GetComponentsInChildren<LightProbeGroup>());
	}
}
