/*
 * Editor window that turns a model into a clothing item. The model comes either from a file copied
 * into the project or from a chosen GameObject, and it is cloned. For the custom skeleton, skinned
 * meshes are baked and merged, and vertices are transformed. Each vertex is then shifted by the
 * offset between two calibration bodies at its matched triangle, with optional decimation and
 * normal fixes. It then attaches clothing and virtual-good components, filled from the window
 * fields and the stored creator settings, and selects the clone. OnGUI edits the fields on each
 * repaint, and CreateItem reads them when the button is pressed.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using App;
using nobnak.Geometry;
using ValviVik.Utilities.BigMesh;
using UnityEditor;
using UnityEngine;

#endregion

public class QuickClothingWindow : EditorWindow {

	/// <summary>
	/// Order matters: CreateItem treats index 1 as male, index 2 as the custom calibrated path, and
	/// anything else as female.
	/// </summary>
	internal static readonly string[] SkeletonOptions = new[] {
		"Space Female",
		"Space Male",
		"Custom"
	};
	/// <summary>
	/// Index 0 shows a path field and index 1 an object field; CreateItem switches this to 1 after
	/// copying a file in.
	/// </summary>
	internal static readonly string[] ImportSourceOptions = new[] {
		"From File",
		"From GameObject",
	};

	internal GameObject SourceModel;
	internal string SourceFilePath = "";
	internal string Notes = "";
	internal PortingCalibration Calibration;
	internal int SkeletonIndex = 0;
	internal Gender CustomGender = Gender.Female;
	internal bool FlipZAndYAxes = false;
	internal Vector3 RotateOnAxis = Vector3.zero;
	internal bool AdjustMidpoint = false;
	internal bool ImportReady = false;
	internal bool RecalculateNormals = false;
	internal float MidpointOffset = 0;
	internal float SmoothingAngle = 90;
	internal bool DecimateModel = false;
	/// <summary>
	/// CombineModel clamps this to 65535 before using it.
	/// </summary>
	internal int DecimationTargetTris = 6000;
	internal bool FlipNormals = false;
	internal float ScaleAdjustment = 1f;
	/// <summary>
	/// Used only on the custom skeleton path, where it replaces the clone's root scale on all three
	/// axes.
	/// </summary>
	internal float FinalScale = 0.9182736f;
	internal string ItemName = "";
	internal string ItemDescription = "";
	internal int ImportSource = 0;

	[MenuItem ("Space/Tools/Build Calibration...")]
	static void buildCalibration () {
	}

	[MenuItem ("Space/Quick Start/Import Clothing")]
	public static void Init () {
		// Get existing open window or if none, make a new one:
		var window = (QuickClothingWindow)GetWindow (typeof (QuickClothingWindow), false, "Clothing Import");
		window.titleContent = new GUIContent ("Clothing Import");
		window.Show ();
	}

	/// <summary>
	/// Returns the input mesh itself when its face count is already at or under the target.
	/// Otherwise it runs edge collapses until the target is reached and builds a new mesh, scaling
	/// positions up by 10 on the way in and back down on the way out, so the output stays in the
	/// input's units.
	/// </summary>
	Mesh CrunchMesh (Mesh originalMesh, int targetTriangles = 6000) {
		int maxFaces = originalMesh.triangles.Length / 3;

		if (maxFaces <= targetTriangles) {
			return originalMesh;
		}

		float baseline = 10;
		var crunch = (float)targetTriangles / maxFaces;
		var invbaseline = 1f / baseline;
		var mesh = originalMesh;
		var simplification = new Simplification(mesh.vertices.Select (v => new Vector3 (v.x * baseline, v.y * baseline, v.z * baseline)).ToArray(), mesh.triangles, mesh.uv, mesh.uv2, mesh.normals);
		// This works out back to targetTriangles, up to float rounding: for example 6000 / 20000 =
		// 0.3, and 0.3 * 20000 = 6000.
		int target = (int)(crunch * mesh.triangles.Length / 3f);

		// Caps the loop at 999999 iterations, so the loop still ends if collapses stop lowering
		// the face count.
		int safetycount = 999999;
		try {
			while (target < simplification.faceDb.FaceCount && safetycount-- > 0) {
				if (safetycount % 50 == 0) {
					// Progress is the share of the needed removals already done: with 20000 faces,
					// a target of 6000 and 13000 left, a = 14000, b = 7000, giving 0.5.
					var a = maxFaces - target;
					var b = simplification.faceDb.FaceCount - target;
					EditorUtility.DisplayProgressBar ("Crunching", "Reducing polycount, target is " + target + ", currently " + simplification.faceDb.FaceCount, 1f - ((float)b / (float)a));
				}

				// Collapses the edge at the front of the cost collection; the loop ends once the
				// face count is at or below the target or the safety count is used up.
				var edgeCost = simplification.costs.RemoveFront ();
				simplification.CollapseEdge (edgeCost);
			}
		} finally {
			// Runs even if simplification throws, so the editor is not left with a stuck progress
			// bar.
			EditorUtility.ClearProgressBar ();
		}

		simplification.ToMesh (out Vector3[] verticies, out int[] triangles, out Vector2[] uv, out Vector2[] uv2, out Vector3[] normals);

		Debug.Log (string.Format("Simplification step, face {0}/{1}", triangles.Length / 3, mesh.triangles.Length / 3));
		var optMesh = new Mesh ();
			// Divides by the same baseline used when feeding the simplifier, which restores the
			// original scale.
			optMesh.vertices = verticies.Select(v => new Vector3(v.x / baseline, v.y / baseline, v.z / baseline)).ToArray ();
			optMesh.triangles = triangles;
			optMesh.uv = uv;
			optMesh.uv2 = uv2;
			optMesh.normals = normals;

		Debug.Log ("Outputting " + mesh.name + " t: " + optMesh.triangles.Length / 3 + " v: " + optMesh.vertexCount);
		// Normals come from the simplifier as they are; only tangents and bounds are rebuilt for
		// the new mesh.
		optMesh.RecalculateTangents ();
		optMesh.RecalculateBounds ();
		return optMesh;
	}

	/// <summary>
	/// Replaces each SkinnedMeshRenderer with a static MeshFilter and MeshRenderer on the same
	/// object, holding the mesh baked in its current pose.
	/// </summary>
	void FlattenModel (GameObject go) {
		var skinnedRenderers = go.GetComponentsInChildren<SkinnedMeshRenderer> ();
		foreach (var smr in skinnedRenderers) {
			// Read before DestroyImmediate, because the renderer and its materials are gone
			// afterwards.
			var materials = smr.sharedMaterials;
			var mesh = new Mesh ();
			smr.BakeMesh (mesh);

			var gameObject = smr.gameObject;
			DestroyImmediate (smr);

			gameObject.AddComponent<MeshFilter> ().sharedMesh = mesh;
			gameObject.AddComponent<MeshRenderer> ().sharedMaterials = materials;
		}
	}

	/// <summary>
	/// Merges every submesh under go into one BigMesh in world space. Materials are deduplicated,
	/// so submeshes that share a material get the same index: two filters that both use material M
	/// both map to index 0. It then strips the old children and mesh components and puts the merged
	/// mesh on go itself.
	/// </summary>
	void CombineModel (GameObject go) {
		var combine = new BigMesh ();
		var filters = go.GetComponentsInChildren<MeshFilter> ();
		var allMaterials = new List<Material> ();
		foreach (var meshFilter in filters) {
			var renderer = meshFilter.GetComponent<MeshRenderer> ();
			for (var i = 0; i < meshFilter.sharedMesh.subMeshCount; i++) {
				// Requires a MeshRenderer on the same object with at least as many shared
				// materials as the mesh has submeshes; otherwise this line throws.
				var material = renderer.sharedMaterials[i];
				if (!allMaterials.Contains(material)) {
					allMaterials.Add(material);
				}
				// The material is always in the list at this point, so this yields its single,
				// deduplicated position.
				var materialIndex = allMaterials.FindIndex(m => m == material);
				combine.CombineWithExplicit (meshFilter.sharedMesh, i, materialIndex, renderer.localToWorldMatrix);
			}
		}

		// Targets above the 16-bit limit are reported and clamped to 65535 before Simplify uses
		// them.
		if (this.DecimationTargetTris > ushort.MaxValue) {
			bool OK = EditorUtility.DisplayDialog ("Error", "Crunch target triangle count is above 65535, resetting", "OK");
			this.DecimationTargetTris = ushort.MaxValue;
		}

		// Crunch the mesh to speed up the other loops

		if (this.DecimateModel == true) {
			combine = combine.Simplify (this.DecimationTargetTris);
		} else {
			// Without decimation, a merged mesh over 65535 vertices or triangles stops the import
			// with a dialog and an exception.
			if (combine.GetVertexCount > ushort.MaxValue) {
				bool OK = EditorUtility.DisplayDialog ("Error", "Cannot import model: model has a vertex count in excess of 65K", "OK");
				throw new Exception ("Invalid model - has more than 65K polygons");
			}

			if (combine.GetTriangleCount > ushort.MaxValue) {
				bool OK = EditorUtility.DisplayDialog ("Error", "Cannot import model: model has a triangle count in excess of 65K", "OK");
				throw new Exception ("Invalid model - has more than 65K polygons");
			}
		}

		// Only direct children of go are destroyed, taking their subtrees with them. Descendants
		// of an already destroyed child still sit in the array but compare equal to null in Unity,
		// hence the skip.
		foreach (var a in go.GetComponentsInChildren<Transform> ()) {
			if (a == null) continue;
			if (a == go.transform) continue;
			if (a.parent != go.transform) continue;
			DestroyImmediate (a.gameObject);
		}

		// Removes the mesh components left on go itself, so the two AddComponent calls below start
		// from an object with none.
		foreach (var meshFilter in go.GetComponentsInChildren<MeshFilter> ()) {
			DestroyImmediate (meshFilter);
		}

		foreach (var meshRenderer in go.GetComponentsInChildren<MeshRenderer> ()) {
			DestroyImmediate (meshRenderer);
		}

		go.AddComponent<MeshFilter> ().sharedMesh = combine.ToMesh ();
		// The merged mesh's material indices were assigned in this list's order, so the array
		// lines up with its submeshes.
		go.AddComponent<MeshRenderer> ().sharedMaterials = allMaterials.ToArray ();
	}

	/// <summary>
	/// Builds the item on a clone of SourceModel. Each validation failure shows a dialog and
	/// returns without throwing. Failures after the Instantiate call leave the clone in the scene.
	/// </summary>
	void CreateItem () {
		if (CreatorSettings.Stored == null) {
			bool OK = EditorUtility.DisplayDialog ("Error", "Please fill in your creator settings first (Space -> Upload Settings)", "OK");
			return;
		}

		// A file source is copied under a unique name in Assets/Imported Content, refreshed so the
		// asset database imports it, and loaded as a GameObject. ImportSource then becomes 1, so
		// later clicks reuse the loaded model instead of copying the file again.
		if (ImportSource == 0) {
			if (!Directory.Exists ("Assets/Imported Content")) {
				var val = Directory.CreateDirectory ("Assets/Imported Content");
			}
			if (!File.Exists (this.SourceFilePath)) {
				bool OK = EditorUtility.DisplayDialog ("Error", "The filename of the selected model does not exist", "OK");
				return;
			}
			var targetPath = AssetDatabase.GenerateUniqueAssetPath ("Assets/Imported Content/" + System.IO.Path.GetFileName (this.SourceFilePath));
			File.Copy (this.SourceFilePath, targetPath);
			AssetDatabase.Refresh ();
			SourceModel = AssetDatabase.LoadAssetAtPath<GameObject> (targetPath);
			ImportSource = 1;
		}

		if (SourceModel == null) {
			bool OK = EditorUtility.DisplayDialog ("Error", "Cannot import model: Model is missing", "OK");
			return;
		}

		Debug.Log ("Loading model...");

		var go = Instantiate(SourceModel, Vector3.zero, Quaternion.identity); // Editor scripts should work on a clone of the model

		var mf = go.GetComponentInChildren<MeshFilter>();
		var smr = go.GetComponentInChildren<SkinnedMeshRenderer>();

		// Only the first MeshFilter or SkinnedMeshRenderer anywhere under the clone is checked;
		// one of either is enough to continue.
		if (mf == null && smr == null) {
			bool OK = EditorUtility.DisplayDialog ("Error", "Game Object has no MeshFilter, or SkinnedMeshRenderer.", "OK");
			return;
		}

		Gender gender;
		if (SkeletonIndex == 2) {
			if (this.Calibration == null) {
				bool OK = EditorUtility.DisplayDialog ("Error", "To use this feature, you need to select a valid calibration.", "OK");
				return;
			}
			Debug.Log ("Remapping and porting required...");

			// Flattening and merging happen only when a skinned renderer exists; a model with
			// plain MeshFilters keeps them and each is refit separately below.
			if (smr != null) {
				Debug.Log ("Flattening the model");
				// convert to mesh
				FlattenModel (go);

				// combine all of the renderers into a single large mesh
				CombineModel (go);
			}

			var meshFilters = go.GetComponentsInChildren<MeshFilter> ();
			foreach (var meshFilter in meshFilters) {
				var mesh = meshFilter.sharedMesh;
				var verticies = mesh.vertices;

				// OK, we have the target mesh. We now need to resize ths...
				for (int i = 0; i < verticies.Length; i++) {
					// Rotate the clothing
					if (this.RotateOnAxis != Vector3.zero) {
						// Per-vertex order: rotate, swap Y and Z, scale by the root's localScale,
						// add MidpointOffset on Y, multiply everything (offset included) by
						// ScaleAdjustment, then optionally add half the root's Y scale. Example:
						// (1,2,3) with a swap, scale 1, offset 0.5 and adjustment 2 becomes
						// (1,3,2), then (1,3.5,2), then (2,7,4).
						verticies[i] = Quaternion.Euler (this.RotateOnAxis) * verticies [i];
					}

					// Mirror Z and Y axes
					if (this.FlipZAndYAxes) {
						// Swapping two coordinates is a mirror, not a rotation.
						verticies [i] = new Vector3 (verticies [i].x, verticies [i].z, verticies [i].y);
					}

					// Apply trasnformations for feet and stuff
					verticies [i] = Vector3.Scale (go.transform.localScale, verticies [i]) + new Vector3 (0, this.MidpointOffset, 0);
					verticies [i] = verticies [i] * this.ScaleAdjustment;

					if (this.AdjustMidpoint) {
						verticies [i] += new Vector3 (0, go.transform.localScale.y / 2);
					}
				}

				// Move the vertices into the actual GO
				mesh = UnityEngine.Object.Instantiate (mesh);
				// Instantiate gives a separate mesh object, so this write does not touch the mesh
				// the filter currently shares.
				mesh.vertices = verticies;

				Debug.Log ("Resize complete");

				// Load the original and target body data, as well as lookup
				var originalVertices = Calibration.GetForwardVertices();
				// The loop below walks originalVertices.Length and indexes targetVertices with the
				// same i, so the reverse set must be at least as long as the forward set.
				var targetVertices = Calibration.GetReverseVertices();

				for (int i = 0; i < originalVertices.Length; ++i) {
					originalVertices [i] *= Calibration.Tolerance * Calibration.Weight;
					targetVertices [i] *= Calibration.Tolerance;
				}

				// Entry i of the result is applied to vertex i below, so the lookup must return
				// one entry per vertex, in vertex order.
				var result = MeshLookupBuilder.FindCorrespondences (verticies, 0.15f, originalVertices, Calibration.Indices);
				Debug.Log ("Remap complete");

				var searchIndices = Calibration.Indices;
				// Same array reference as verticies, so the refit writes into the positions that
				// were just transformed.
				var updatedVerticies = verticies;

				double distance = 0;
				int skipcount = 0;
				for (int i = 0; i < result.Length; i++) {
					// Find the closest triangle relative to the source, using barycenter point \o/ should drastically reduce fitting times.
					var hit = result [i];
					// A negative Triangle means no match: that vertex stays where it is and is
					// counted as skipped. Otherwise Triangle is the offset of the first of three
					// consecutive entries in the calibration index list.
					if (hit.Triangle >= 0) {
						var i1 = searchIndices [hit.Triangle];
						var i2 = searchIndices [hit.Triangle + 1];
						var i3 = searchIndices [hit.Triangle + 2];

						var o1 = originalVertices [i1];
						var o2 = originalVertices [i2];
						var o3 = originalVertices [i3];

						var t1 = targetVertices [i1];
						var t2 = targetVertices [i2];
						var t3 = targetVertices [i3];

						// The same barycentric weights are applied to both bodies; for example,
						// (0.5, 0.5, 0) gives the midpoint of the first two corners on each.
						var originalPoint = (o1 * hit.Barycentric.x + o2 * hit.Barycentric.y + o3 * hit.Barycentric.z);
						var targetPoint = (t1 * hit.Barycentric.x + t2 * hit.Barycentric.y + t3 * hit.Barycentric.z);

						distance += Vector3.Distance (originalPoint, targetPoint);

						// The line stays visible in the Scene view for 20 seconds.
						Debug.DrawLine (originalPoint, targetPoint, Color.red, 20);

						// The vertex moves by originalPoint minus targetPoint: with an original of
						// (0,1,0) and a target of (0,0.9,0) it moves up by 0.1.
						updatedVerticies [i] = updatedVerticies [i] + (originalPoint - targetPoint);
					} else {
						skipcount++;
					}
				}
				Debug.Log ("Port complete; refitting travelled " + distance.ToString("F2") + " meters, skipping " + skipcount + " vertices.");
				mesh.vertices = updatedVerticies;
				mesh.RecalculateBounds ();
				// Decimation runs after the refit, so it works on the refitted positions; below
				// the target, the same mesh comes back.
				if (this.DecimateModel) {
					mesh = CrunchMesh (mesh, DecimationTargetTris);
				}
				// Runs after decimation, so the rebuilt normals match the final triangles.
				if (this.RecalculateNormals) {
					mesh.RecalculateNormals ();
					mesh.RecalculateTangents ();
				}
				if (this.FlipNormals) {
					// Negates each normal only; triangle winding is left unchanged.
					mesh.normals = mesh.normals.Select (a => a * -1).ToArray ();
				}

				if (meshFilter != null) {
					meshFilter.sharedMesh = mesh;
				}
			}
			// Overwrites the root scale; the old localScale was already baked into the vertices
			// above, so it is not applied twice.
			go.transform.localScale = new Vector3 (this.FinalScale, this.FinalScale, this.FinalScale);
			gender = this.CustomGender;

		} else if (SkeletonIndex == 1) {
			gender = Gender.Male;
		} else {
			gender = Gender.Female;
		}

		// Convert to correct type as ClothingItemSettings is in a different assembly.
		var t = typeof (ClothingItemSettingsBaseInternal);
		var component = go.AddComponent (t) as ClothingItemSettingsBaseInternal;
		component.Gender = gender;
		// Male maps to skeleton 1, and every other gender to 2.
		component.Skeleton = (gender == Gender.Male ? 1 : 2);

        var virtualGoodType = typeof(space.ValviVik.VirtualGoodBaseInternal);
        var component2 = go.AddComponent(virtualGoodType) as space.ValviVik.VirtualGoodBaseInternal;
        component2.Description = new space.ValviVik.VirtualGoodDescription() {
            Brand = CreatorSettings.Stored.Business,
            Description = this.ItemDescription,
            Language = SystemLanguage.English,
            Name = this.ItemName
        };
        component2.DeveloperName = CreatorSettings.Stored.RealName;
        // The year comes from the local clock at the moment of creation.
        component2.Copyright = "©" + DateTime.Now.Year + " " + CreatorSettings.Stored.Business;

		// Selects the finished clone in the editor.
		Selection.activeGameObject = go;
	}

	/// <summary>
	/// Draws the whole form on each GUI pass, writing every control's value straight back into the
	/// window fields. The source control depends on ImportSource, and the calibration options
	/// appear only when SkeletonIndex is 2. The button runs CreateItem with whatever the fields
	/// hold at that moment.
	/// </summary>
	public void OnGUI () {
		EditorGUILayout.HelpBox ("This is a new experimental feature, please give us your feedback in the forum!", MessageType.Info);

		EditorGUILayout.LabelField ("Load File From", EditorStyles.boldLabel);
		GUILayout.BeginVertical (GUI.skin.box);
		ImportSource = GUILayout.Toolbar (ImportSource, ImportSourceOptions);
		if (ImportSource == 0) {
			GUILayout.BeginHorizontal ();
			SourceFilePath = GUILayout.TextField (SourceFilePath, GUILayout.ExpandWidth (true));
			if (GUILayout.Button ("Open...", GUILayout.Width (60))) {
				// Cancelling the panel returns an empty string, which replaces the path typed so
				// far.
				SourceFilePath = EditorUtility.OpenFilePanelWithFilters ("Open clothing model", Environment.GetFolderPath (Environment.SpecialFolder.MyDocuments), new [] { "All Models", "fbx,obj,blend,3ds,dxf,skp,dae,ma,mb,max,c4d" });
			}
			GUILayout.EndHorizontal ();
		} else if(ImportSource == 1) {
			SourceModel = EditorGUILayout.ObjectField (SourceModel, typeof(GameObject), false) as GameObject;
		}
		GUILayout.EndVertical ();

		EditorGUILayout.LabelField ("Original Skeleton", EditorStyles.boldLabel);

		SkeletonIndex = GUILayout.Toolbar (SkeletonIndex, SkeletonOptions);

		if (SkeletonIndex == 2) {
			EditorGUILayout.HelpBox ("This requires support from ValviVik staff, please contact us if you wish to use this feature.", MessageType.Warning, true);
			GUILayout.BeginVertical (GUI.skin.box);
			EditorGUILayout.LabelField ("Import Options", EditorStyles.boldLabel);
			
			RotateOnAxis = EditorGUILayout.Vector3Field ("Rotate on Axis", RotateOnAxis);
			FlipZAndYAxes = EditorGUILayout.Toggle ("Flip Z and Y Axes", FlipZAndYAxes);
			AdjustMidpoint = EditorGUILayout.Toggle ("Adjust Midpoint", AdjustMidpoint);
			MidpointOffset = EditorGUILayout.FloatField ("Midpoint Offset", MidpointOffset);
			ScaleAdjustment = EditorGUILayout.FloatField ("Scale Adjustment", ScaleAdjustment);		
			
			EditorGUILayout.LabelField ("Output Options", EditorStyles.boldLabel);
			FinalScale = EditorGUILayout.FloatField ("Final Scale", FinalScale);
			RecalculateNormals = EditorGUILayout.Toggle ("Recalculate Normals and Tangents", RecalculateNormals);
			SmoothingAngle =  EditorGUILayout.FloatField ("Smoothing Angle", SmoothingAngle);
			DecimateModel = EditorGUILayout.Toggle ("Decimate Model", DecimateModel);
			DecimationTargetTris = EditorGUILayout.IntField ("Decimation Target Tris", DecimationTargetTris);
			FlipNormals = EditorGUILayout.Toggle ("Flip Normals", FlipNormals);

			EditorGUILayout.LabelField ("Calibration File", EditorStyles.boldLabel);		
			Calibration = (EditorGUILayout.ObjectField (Calibration, typeof(PortingCalibration), false)) as PortingCalibration;
			GUILayout.BeginHorizontal ();
			EditorGUILayout.LabelField ("Gender");
			CustomGender = (Gender)EditorGUILayout.EnumPopup (CustomGender);
			GUILayout.EndHorizontal ();
			GUILayout.EndVertical ();
		} else {
			EditorGUILayout.HelpBox ("The space default skeleton FBX files can be found in this editor pack, search for '2015 Female' and '2015 Male'. Corresponding textures are also availible.", MessageType.Info);
		}

		GUILayout.BeginVertical (GUI.skin.box);
		EditorGUILayout.LabelField ("Item Name", EditorStyles.boldLabel);	
		ItemName = GUILayout.TextField (ItemName);
		EditorGUILayout.LabelField ("Item Description", EditorStyles.boldLabel);	
		ItemDescription = GUILayout.TextArea(ItemDescription, GUILayout.Height(70));		

		if(GUILayout.Button("Create Item", GUILayout.Height(40f))){
			CreateItem();
		}
		GUILayout.EndVertical ();
	}
}
