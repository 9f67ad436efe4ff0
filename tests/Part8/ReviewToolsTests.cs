/*
 * Tests two review commands. Copy Path writes the selected object's hierarchy path to
 * EditorGUIUtility.systemCopyBuffer. Count Game Objects logs a summary line plus one line per
 * non-static name. Mesh makes an object with a mesh filter, a renderer and the given static flags,
 * so the counting test can mix non-static, partly static and tree objects.
 */
using UnityEditor;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class ReviewToolsTests
{
	[Fact]
	public void CopyPathCopiesTheSelectedObjectsHierarchyPath()
	{
		PlayMode.Reset();
		var region = new GameObject("Region");
		var houses = new GameObject("Houses");
		var door = new GameObject("Door");
		houses.transform.parent = region.transform;
		door.transform.parent = houses.transform;

		Selection.activeGameObject = door;
		Assert.True(UnityEditor.StandIn.Menu.Run("GameObject/Object/Copy Path"));
		Assert.Equal("/Region/Houses/Door", EditorGUIUtility.systemCopyBuffer);

		Selection.activeGameObject = region;
		UnityEditor.StandIn.Menu.Run("GameObject/Object/Copy Path");
		// A root object gives its bare name with no leading slash, unlike the nested case.
		Assert.Equal("Region", EditorGUIUtility.systemCopyBuffer);
	}

	static GameObject Mesh(string name, StaticEditorFlags flags)
	{
		var go = new GameObject(name);
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>();
		GameObjectUtility.SetStaticEditorFlags(go, flags);
		return go;
	}

	[Fact]
	public void CountGameObjectsReportsRedundantAndNonStaticObjects()
	{
		PlayMode.Reset();
		new GameObject("Empty");
		new GameObject("Empty");
		var group = new GameObject("Group");
		new GameObject("A").transform.parent = group.transform;
		new GameObject("B").transform.parent = group.transform;
		Mesh("Crate", 0);
		// This Crate shares the name and is only batching static, so both Crates collapse into one
		// line with 2 entries.
		Mesh("Crate", StaticEditorFlags.BatchingStatic);
		Mesh("Wall", StaticEditorFlags.BatchingStatic | StaticEditorFlags.ContributeGI);
		Mesh("Pine", 0).AddComponent<Tree>();
		// Cleared so the assertions see only messages from the command.
		LogHistory.Clear();

		UnityEditor.StandIn.Menu.Run("Space/Region Tools/Review/Count Game Objects");

		// Empty x2, A, B are transform-only leaves; Group has two children. Both Crates are not fully static; the tree is exempt.
		Assert.Contains(LogHistory.Entries, e => e.Message == "Scene has 9 objects, 4 could be considered redundant, 2 are not static but might want to be.");
		Assert.Contains(LogHistory.Entries, e => e.Message == "Non-static Crate (2 entries)");
		Assert.DoesNotContain(LogHistory.Entries, e => e.Message.StartsWith("Non-static Pine") || e.Message.StartsWith("Non-static Wall"));
	}
}
