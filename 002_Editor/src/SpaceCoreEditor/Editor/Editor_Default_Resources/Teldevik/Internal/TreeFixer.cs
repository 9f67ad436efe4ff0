/*
 * Two menu commands act on every Tree component in the loaded scenes; both take tree height as
 * mesh bounds height times lossy y scale. LayerTrees moves trees under 5 units to the
 * "NotImportant" layer, with undo support. FixProbes sets trees lightmap static with zero lightmap
 * scale and turns on light probes. It gives each tree lacking a probe group a child
 * LightProbeGroup, and trees over 3 units get five probes plus a randomly placed probe anchor.
 */
using UnityEditor;
using UnityEditor.SceneManagement;
using UnityEngine.SceneManagement;
using UnityEngine;
public static class TreeFixer
{
	[MenuItem("Space/Tools/Content/Set Trees to Detail Layers")]
	public static void LayerTrees()
	{
		Tree[] trees = Object.FindObjectsOfType<Tree>();
		foreach (Tree t in trees)
		{
			// E.g. a mesh 2 units tall at y scale 2 gives 4, which is under 5, so the tree is
			// moved.
			float height = t.GetComponent<MeshFilter>().sharedMesh.bounds.size.y * t.transform.lossyScale.y;
			if (height < 5.0f)
			{
				// Recording before the change lets Undo restore the old layer; the dirty mark
				// makes the scene prompt for saving.
				Undo.RecordObject(t.gameObject, "Set Trees to Detail Layers");
				t.gameObject.layer = LayerMask.NameToLayer("NotImportant");
				EditorSceneManager.MarkSceneDirty(t.gameObject.scene);
			}
		}
	}

	[MenuItem("Space/Tools/Content/Special/Setup Trees for Probes")]
	public static void FixProbes()
	{
		Tree[] trees = Object.FindObjectsOfType<Tree>();
		foreach (Tree t in trees)
		{
			// Adds LightmapStatic while keeping the object's other static flags.
			if (!GameObjectUtility.AreStaticEditorFlagsSet(t.gameObject, StaticEditorFlags.LightmapStatic))
			{
				var flag = GameObjectUtility.GetStaticEditorFlags(t.gameObject);
				flag |= StaticEditorFlags.LightmapStatic;

				GameObjectUtility.SetStaticEditorFlags(t.gameObject, flag);
			}

			SerializedObject sobj = new SerializedObject(t.gameObject.GetComponent<Renderer>());
			// Scale in lightmap is only reachable as a serialized renderer property; 0 gives the
			// renderer no lightmap texels.
			sobj.FindProperty("m_ScaleInLightmap").floatValue = 0;
			sobj.ApplyModifiedProperties();

			t.gameObject.GetComponent<Renderer>().useLightProbes = true;

			// Trees that already have a group on themselves or a child are skipped, so reruns add
			// no duplicates.
			if (t.gameObject.GetComponentInChildren<LightProbeGroup>() == null)
			{
				var height = t.GetComponent<MeshFilter>().sharedMesh.bounds.size.y * t.transform.lossyScale.y;

				if (height > 3.0f)
				{
					GameObject lightObj = new GameObject("Tree Light Probe - Big");
					GameObjectUtility.SetStaticEditorFlags(lightObj, StaticEditorFlags.LightmapStatic);
					lightObj.transform.position = t.transform.position + new Vector3(0, 0, 0);
					lightObj.transform.rotation = Quaternion.identity;
					lightObj.transform.parent = t.transform;
					var lpg = lightObj.AddComponent<LightProbeGroup>();
					// Positions are local to the group at the tree's base: one 0.1 above the top
					// and four 1 unit up and 1 unit out along ±x and ±z.
					lpg.probePositions = new Vector3[]	{	new Vector3(0, height + 0.1f, 0),
						new Vector3(1, 1, 0),
						new Vector3(-1, 1, 0),
						new Vector3(0, 1, 1),
						new Vector3(0, 1, -1)
					};

					GameObject anchor = new GameObject("Tree Anchor - Big");

					// Gives a random horizontal unit direction; the anchor sits 1 unit out that
					// way and 1 unit up from the base.
					var pos = Random.onUnitSphere;
					pos.y = 0;
					pos = pos.normalized;
					anchor.transform.position = t.transform.position + pos + new Vector3(0, 1, 0);

					t.gameObject.GetComponent<Renderer>().probeAnchor = anchor.transform;
					anchor.transform.parent = t.transform;
				}
				else
				{ 
					GameObject lightObj = new GameObject("Tree Light Probe");
					GameObjectUtility.SetStaticEditorFlags(lightObj, StaticEditorFlags.LightmapStatic);
					lightObj.transform.position = t.transform.position + new Vector3(0, height + 0.1f, 0);
					lightObj.transform.rotation = Quaternion.identity;
					lightObj.transform.parent = t.transform;
					var lpg = lightObj.AddComponent<LightProbeGroup>();
					// A single probe at the group's origin, which sits 0.1 above the tree top.
					lpg.probePositions = new Vector3[]	{	new Vector3(0, 0, 0)};
				}
			}
		}
	}
}
