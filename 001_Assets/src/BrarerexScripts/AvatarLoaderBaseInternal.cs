using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using App;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.Profiling;

// ReSharper disable once CheckNamespace
public partial class AvatarLoaderBaseInternal : MonoBehaviour
{
	/// <summary>
	/// Picked lazily in SetupSkinTone from one of eight ghost materials chosen at random
	/// (Random.Range with ints 0 and 8 yields 0 to 7), then reused for every renderer of this
	/// avatar.
	/// </summary>
	internal Material GhostMaterial;

	/// <summary>
	/// Medium by default. Awake forces Medium on reduced-performance presets, and LoadAvatar lowers
	/// High to Medium for avatars that are not the player's own when more than 100 are enabled. The
	/// value is part of the key for templates, the original-mesh cache and baked clothing data.
	/// </summary>
	private ClothingLOD _lod = ClothingLOD.Medium;

	public bool DisableAlphaOnSolidMaterials = true;

	/// <summary>
	/// -1 means the default layers are used (9 for the player's own avatar, 10 for others). Any
	/// other value is applied recursively to the whole skeleton after loading and after each
	/// attach.
	/// </summary>
	public int ForceLayer = -1;

	/// <summary>
	/// Keyed by skeleton id and LOD, it holds the sharedMesh of the first template instance seen
	/// for that key. Sliders read from it and RestoreSkin copies it back. Entries are only ever
	/// added, so the first mesh stored for a key stays the reference.
	/// </summary>
	protected static Dictionary<SWTuple<int, ClothingLOD>, Mesh> OriginalMeshDict = new Dictionary<SWTuple<int, ClothingLOD>, Mesh>();

	/// <summary>
	/// Avatars that have passed the skeleton stage and are loading clothing. Avatars that are not
	/// the player's own wait in LoadAvatarRoutine while the count is at MaxAvatarsLoading. Entries
	/// that are null, Loaded or in ErrorState are pruned, at most once per frame.
	/// </summary>
	public static List<AvatarLoaderBaseInternal> CurrentLoadingAvatars = new List<AvatarLoaderBaseInternal>(10);

	public static List<AvatarLoaderBaseInternal> CurrentLoadingAvatarsSoft = new List<AvatarLoaderBaseInternal>(10);

	/// <summary>
	/// When true, CreateClothColliders disables every enabled Cloth it finds, whatever the platform
	/// allows.
	/// </summary>
	internal static bool UseAccelleratedCloth = false;

	private const int InternalAssetVersion = 0;

	/// <summary>
	/// The cap on CurrentLoadingAvatars that LoadAvatarRoutine waits on. The player's own avatar
	/// ignores it.
	/// </summary>
	public static int MaxAvatarsLoading = 8;

	/// <summary>
	/// Set false at the start of every load. It becomes true when the last clothing item is
	/// counted, or at once for ghost avatars and avatars with no clothing. Being true also removes
	/// this avatar from the loading cap.
	/// </summary>
	public bool Loaded;

	public GameObject Skeleton;

	public PlayerAvatar Details;

	private bool _usesCostume;

	public float HeightOffset;

	public SkinnedMeshRenderer MeshRenderer;

	public Material[] DefaultMaterial;

	/// <summary>
	/// Set when the skeleton template or its SkinnedMeshRenderer is missing or a costume fails to
	/// load. An avatar in this state is pruned from CurrentLoadingAvatars so it does not block
	/// others.
	/// </summary>
	protected bool ErrorState;

	/// <summary>
	/// Set at the start of LoadAvatarRoutine. The player's own avatar skips the loading cap,
	/// ghosting and lower detail mode, keeps its body mesh readable after occlusion, and gets
	/// updateWhenOffscreen on skinned clothing.
	/// </summary>
	private bool _isSelf;

	/// <summary>
	/// Every collider under the skeleton, captured once the skeleton is set up. It stays null until
	/// the first load, and the enable and disable methods do nothing while it is null.
	/// </summary>
	private Collider[] ClothColliders;

	/// <summary>
	/// One instantiated root per clothing item, keyed by the item object. Adding under the same key
	/// replaces the stored object. Occlusion, slider deformation, coverage checks and skin
	/// refreshes all iterate it.
	/// </summary>
	public readonly Dictionary<PlayerClothesItem, GameObject> AttachedItems = new Dictionary<PlayerClothesItem, GameObject>();

	/// <summary>
	/// Tattoo layers taken from clothing settings. When the map is not empty, SetupSkinMaterials
	/// bakes them into the skin textures.
	/// </summary>
	public readonly Dictionary<PlayerClothesItem, ClothingSkinLayer> SkinLayers = new Dictionary<PlayerClothesItem, ClothingSkinLayer>();

	private bool _isNaked = true;

	/// <summary>
	/// Original materials saved by SetupSkinTone before placeholders are swapped in. RevertSkinTone
	/// restores and clears them.
	/// </summary>
	private readonly Dictionary<Renderer, Material[]> _avatarRendererMaterial = new Dictionary<Renderer, Material[]>();

	/// <summary>
	/// Reused as the working list when incoming bone sliders are merged with existing ones.
	/// </summary>
	private List<BoneSlider> _mergedSliders = new List<BoneSlider>();

	/// <summary>
	/// Per-bone position and scale offsets, applied by UpdateBoneSliders every LateUpdate.
	/// </summary>
	private BoneSlider[] _boneSliders;

	/// <summary>
	/// Progress marker. ProcessAvatarOcclusion sets it to 1 to 6 and 11, ProcessItemOcclusion sets
	/// it to 100 to 106, so a stalled avatar shows how far it got.
	/// </summary>
	public int OcclusionProcessingStep;

	/// <summary>
	/// Set true when occlusion processing finishes, or at once when mesh merging is off.
	/// </summary>
	public bool Optimised;

	/// <summary>
	/// When set, ProcessItemOcclusion builds the oct-tree from the covering mesh before searching.
	/// </summary>
	public bool UseOctTree;

	/// <summary>
	/// Cleared whenever a new skeleton is instantiated. The first DeleteUnwantedGeometry pass
	/// copies the body mesh and sets it, and later passes then edit that copy in place. RestoreSkin
	/// only rewrites the mesh while this is true, so the shared template mesh is never written.
	/// </summary>
	private bool _haveReplacedBaseSkin;

	private static int _numBeingProcessed;

	/// <summary>
	/// Frame of the last prune of CurrentLoadingAvatars, so that many waiting avatars prune only
	/// once per frame.
	/// </summary>
	private static int _lastRemoveAllFrame = -1;

	/// <summary>
	/// Count of enabled instances, raised in OnEnable and lowered in OnDisable. It drives
	/// LargeNumberOfAvatars, LowerDetailMode and the LOD downgrade.
	/// </summary>
	private static int _numAvatars = 0;

	/// <summary>
	/// Occlusion jobs across all avatars. ProcessItemOcclusion starts only while no entry has a
	/// live owner. Entries whose owner was destroyed compare equal to null under Unity's equality
	/// and are purged.
	/// </summary>
	internal static List<OcclusionJob> _processQueue = new List<OcclusionJob>(32);

	/// <summary>
	/// Incremented before each use, so every job gets a distinct id and removing a job by value
	/// matches only that job.
	/// </summary>
	internal static int _processJobID = 0;

	/// <summary>
	/// The reusable buffers below are shared by every instance to avoid allocation. This one also
	/// holds the single-submesh triangle list in DeleteUnwantedGeometry, where _triangleBufferInUse
	/// guards it because that coroutine can wait while another avatar holds it.
	/// </summary>
	private static readonly List<int> SharedTriangleBuffer = new List<int>(10000);

	private static readonly List<int> SharedTriangleBuffer2 = new List<int>(10000);

	private static readonly List<Vector3> SharedVertexBuffer = new List<Vector3>(5000);

	private static readonly List<Vector3> SharedVertexBuffer2 = new List<Vector3>(5000);

	/// <summary>
	/// True while a DeleteUnwantedGeometry pass holds SharedTriangleBuffer. Other passes wait a
	/// frame at a time until it is released.
	/// </summary>
	private static bool _triangleBufferInUse = false;

	/// <summary>
	/// The three temporary textures held while BakeSkinLayers runs, kept here so a restarted load
	/// or OnDestroy can release them if the coroutine is stopped midway.
	/// </summary>
	private RenderTexture[] _bakeRenderTextures;

	/// <summary>
	/// Changing the LOD does not reload anything. It takes effect on the next template lookup,
	/// slider update or fitting pass.
	/// </summary>
	public ClothingLOD LOD
	{
		get
		{
			return _lod;
		}
		set
		{
			_lod = value;
		}
	}

	/// <summary>
	/// True from 100 enabled avatars. For example, with exactly 100 enabled this is true while
	/// LoadAvatar's downgrade, which needs more than 100, does not trigger.
	/// </summary>
	internal static bool LargeNumberOfAvatars
	{
		get
		{
			return _numAvatars >= 100;
		}
	}

	/// <summary>
	/// Same threshold as LargeNumberOfAvatars, but never true for the player's own avatar. It
	/// passes a lower-detail flag to shader replacement and turns off cloth on skinned clothing.
	/// </summary>
	internal bool LowerDetailMode
	{
		get
		{
			return _numAvatars >= 100 && !_isSelf;
		}
	}

	/// <summary>
	/// Writes the colour to every material returned by MeshRenderer.materials, which Unity gives as
	/// per-renderer instances. It also records the colour, so it can be set again after the
	/// materials are swapped.
	/// </summary>
	public Color SkinTone
	{
		set
		{
			Material[] materials = MeshRenderer.materials;
			foreach (Material material in materials)
			{
				material.color = value;
			}
			_lastSetSkinColor = value;
		}
	}

	private Color _lastSetSkinColor;

	/// <summary>
	/// Only materials that expose _SpecColor receive the colour. The value is recorded for
	/// reapplying in the same way as SkinTone.
	/// </summary>
	public Color SkinSpecularTone
	{
		set
		{
			Material[] materials = MeshRenderer.materials;
			foreach (Material material in materials)
			{
				if (material.HasProperty("_SpecColor"))
				{
					material.SetColor("_SpecColor", value);
				}
			}
			_lastSetSkinSpecularColor = value;
		}
	}

	private Color _lastSetSkinSpecularColor;

	public bool NPC { get; set; }

	/// <summary>
	/// True only on non-standalone platforms with the reduced-performance preset, when more than
	/// three avatar components exist or this is an NPC, and never for the player's own avatar.
	/// Ghost avatars skip clothing entirely and show GhostMaterial.
	/// </summary>
	private bool LoadAsGhost
	{
		get
		{
			return !PlatformChecks.IsStandalonePlatform() && PlatformChecks.UsesReducedPerformancePreset() && (WorldManager.avatarComponents.Count > 3 || NPC) && !_isSelf;
		}
	}

	/// <summary>
	/// Returns MeshRenderer.materials, so each read gets the renderer's instanced materials, not
	/// the shared assets.
	/// </summary>
	public IEnumerable<Material> SkinMaterials
	{
		get
		{
			return MeshRenderer.materials;
		}
	}

	/// <summary>
	/// True exactly when PlatformChecks.IsTargetPlatformSupported() returns false. While it is
	/// false, Cloth components on loaded clothing are disabled.
	/// </summary>
	protected static bool IsClothEnabled
	{
		get
		{
			return !PlatformChecks.IsTargetPlatformSupported();
		}
	}

	/// <summary>
	/// Loaded once and shared by all instances as the placeholder skin while an avatar loads.
	/// </summary>
	private static Material[] _avatarLoadingMaterials;

	/// <summary>
	/// Replacement skin supplied by a clothing item. When it is null, DefaultMaterial is the base
	/// for baking skin layers.
	/// </summary>
	private Material[] _avatarSkinReplacementMaterials;

	/// <summary>
	/// Skeleton id the slider cache was built for. A different id clears every cached object so it
	/// is rebuilt for the new body.
	/// </summary>
	private int _sliderCachedSkeleton = -1;

	/// <summary>
	/// Rest-pose vertex positions of the template body mesh, read once per cache.
	/// </summary>
	private Vector3[] _sliderCachedVerts;

	/// <summary>
	/// Per-vertex offset from the rest pose to the baked, slider-shaped body. Its length matches
	/// _sliderCachedVerts.
	/// </summary>
	private Vector3[] _sliderCachedCopy;

	private Mesh _sliderCachedMesh;

	/// <summary>
	/// Reused so baked vertices can be read without allocating a new array each time.
	/// </summary>
	private List<Vector3> _sliderCachedMeshVerts = new List<Vector3>(9000);

	private int[] _sliderCachedTris;

	/// <summary>
	/// An inactive private copy of the skeleton template, used only to bake the current blend shape
	/// weights.
	/// </summary>
	private GameObject _sliderCachedTemplate;

	/// <summary>
	/// Facial shape index to target weight, for slider indices above 5. The weights are applied
	/// each LateUpdate through FacialBlendState.
	/// </summary>
	private readonly Dictionary<int, float> _blendTargets = new Dictionary<int, float>();

	private readonly Dictionary<int, FacialBlendState> _facialBlendResult = new Dictionary<int, FacialBlendState>();

	private static AvatarLoaderBaseInternal _currentProcessingOcclusion;

	/// <summary>
	/// Raised once an avatar finishes loading, before the onLoadComplete callback.
	/// </summary>
	internal event Action OnLoad;

	/// <summary>
	/// Raised after the skeleton is parented, scaled and layered, before any clothing is requested.
	/// </summary>
	internal event Action<GameObject> OnLoadSkeleton;

	/// <summary>
	/// Raised for each clothing object attached by LoadClothingItem, on both the bone and the
	/// skinned paths.
	/// </summary>
	internal event Action<GameObject> OnLoadClothingPart;

	/// <summary>
	/// Prepares for a new skeleton. Attached clothing is parented under the old skeleton, so
	/// destroying the skeleton also removes it, and the maps are cleared to match.
	/// </summary>
	private void Reset()
	{
		if (SkinLayers != null)
		{
			SkinLayers.Clear();
		}
		if (AttachedItems != null)
		{
			AttachedItems.Clear();
		}
		if (Skeleton != null)
		{
			Destroy(Skeleton);
		}
		HeightOffset = 0f;
		if (_currentProcessingOcclusion == this)
		{
			_currentProcessingOcclusion = null;
		}
	}

	private void TweakMaterialSettings(Material mat)
	{
	}

	/// <summary>
	/// Fetches a locally stored avatar by template id and loads it as another player's avatar.
	/// Loaded is cleared first so callers see a pending state while the fetch runs.
	/// </summary>
	internal void LoadTemplate(int templateID, Action onLoadComplete = null, bool optimizeRedundantMeshes = true)
	{
		Loaded = false;
		AppBootstrap.GetPlayerAvatarFromLocal(templateID, delegate(PlayerAvatar data)
		{
			LoadAvatar(data, false, onLoadComplete, optimizeRedundantMeshes);
		});
	}

	/// <summary>
	/// Fetches the avatar by user id and loads it as another player's avatar.
	/// </summary>
	internal void LoadAvatar(uint uid, Action onLoadComplete = null, bool optimizeRedundantMeshes = true)
	{
		Loaded = false;
		AppBootstrap.GetPlayerAvatar(uid, delegate(PlayerAvatar data)
		{
			LoadAvatar(data, false, onLoadComplete, optimizeRedundantMeshes);
		});
	}

	/// <summary>
	/// The only entry here that loads with isSelf true. forceLive is passed through to the avatar
	/// fetch.
	/// </summary>
	internal void LoadPlayerOutfit(int playerAvatarID, Action onLoadComplete = null, bool optimizeRedundantMeshes = true, bool forceLive = true)
	{
		Loaded = false;
		AppBootstrap.GetPlayerAvatar(playerAvatarID, delegate(PlayerAvatar data)
		{
			LoadAvatar(data, true, onLoadComplete, optimizeRedundantMeshes);
		}, forceLive);
	}

	/// <summary>
	/// Costume avatars ignore sliders. Otherwise the sliders are applied from the cached original
	/// mesh, then skinned clothing is deformed to match. The cache entry must exist, which a
	/// completed skeleton load ensures; without it the dictionary indexer throws.
	/// </summary>
	internal void UpdateSliders(PlayerSliderData[] sliders)
	{
		if (MeshRenderer == null)
		{
			Debug.Log("Unable to update sliders - MeshRenderer is null!?");
			return;
		}
		if (!_usesCostume)
		{
			CustomisationSliderData.ApplyCustomisationSliders(Details.Skeleton, LOD, OriginalMeshDict[new SWTuple<int, ClothingLOD>(Details.Skeleton, LOD)], MeshRenderer, sliders, this);
			UpdateClothWithSliders();
		}
	}

	/// <summary>
	/// Merges by TargetBone. A scaled incoming slider overwrites only ScaleDifferential of an
	/// existing entry, any other slider only PositionDifferential, and unknown bones are appended.
	/// Example: bone A stored with position (0,0.1,0) plus an incoming scaled slider for A keeps
	/// that position and takes the new scale. Existing slider objects are changed in place, and the
	/// first call stores the given array as is.
	/// </summary>
	internal void SetBoneSliders(BoneSlider[] sliders)
	{
		if (_boneSliders != null)
		{
			_mergedSliders.Clear();
			List<BoneSlider> mergedSliders = _mergedSliders;
			mergedSliders.AddRange(_boneSliders);
			BoneSlider[] array = sliders;
			foreach (BoneSlider incomingSlider in array)
			{
				BoneSlider boneSlider = mergedSliders.FirstOrDefault((BoneSlider x) => x.TargetBone == incomingSlider.TargetBone);
				if (boneSlider != null)
				{
					if (incomingSlider.IsScaled)
					{
						boneSlider.ScaleDifferential = incomingSlider.ScaleDifferential;
					}
					else
					{
						boneSlider.PositionDifferential = incomingSlider.PositionDifferential;
					}
				}
				else
				{
					mergedSliders.Add(incomingSlider);
				}
			}
			_boneSliders = mergedSliders.ToArray();
		}
		else
		{
			_boneSliders = sliders;
		}
	}

	/// <summary>
	/// Position offsets are added to the current local position on each call. Scale is set
	/// absolutely as one plus the differential, so a differential of (0.1,0,0) gives a local scale
	/// of (1.1,1,1).
	/// </summary>
	internal void UpdateBoneSliders()
	{
		if (_boneSliders != null && _boneSliders.Length != 0)
		{
			BoneSlider[] boneSliders = _boneSliders;
			foreach (BoneSlider boneSlider in boneSliders)
			{
				Transform targetBone = boneSlider.TargetBone;
				if (targetBone != null)
				{
					targetBone.localPosition += boneSlider.PositionDifferential;
					targetBone.localScale = Vector3.one + boneSlider.ScaleDifferential;
				}
			}
		}
	}

	/// <summary>
	/// Runs after animation, so facial weights and bone offsets are applied on top of the animated
	/// pose. A costume skeleton is pinned back to its local origin and identity rotation every
	/// frame, which undoes any offset such as a heel height.
	/// </summary>
	public void LateUpdate()
	{
		UpdateFacialExpressions();
		UpdateBoneSliders();
		if (_usesCostume && (Skeleton.transform.localPosition != Vector3.zero || Skeleton.transform.localRotation != Quaternion.identity))
		{
			Skeleton.transform.localPosition = Vector3.zero;
			Skeleton.transform.localRotation = Quaternion.identity;
		}
	}

	/// <summary>
	/// Measures how the body's blend shapes move each vertex, then passes that motion to skinned
	/// clothing. The current weights are copied onto the hidden template, which is baked, and the
	/// rest-pose position of each vertex is subtracted from the baked one. Example: rest (0,1,0)
	/// baked to (0.02,1,0) gives an offset of (0.02,0,0). BodySliderDeformation then applies these
	/// offsets using the body's triangles.
	/// </summary>
	internal void UpdateClothWithSliders()
	{
		if (Skeleton == null || Details == null)
		{
			return;
		}
		// A new skeleton id invalidates every cached array, because vertex counts and triangles
		// belong to one template.
		if (_sliderCachedSkeleton != Details.Skeleton)
		{
			_sliderCachedSkeleton = Details.Skeleton;
			CleanUPForUpdateClothWithSliders();
		}
		if (_sliderCachedTemplate == null)
		{
			_sliderCachedTemplate = Instantiate(SkeletonManager.GetTemplate(Details.Skeleton, LOD));
			_sliderCachedTemplate.SetActive(false);
		}
		if (_sliderCachedVerts == null)
		{
			Mesh sharedMesh = _sliderCachedTemplate.GetComponentInChildren<SkinnedMeshRenderer>().sharedMesh;
			_sliderCachedVerts = sharedMesh.vertices;
			_sliderCachedTris = sharedMesh.triangles;
		}
		if (_sliderCachedCopy == null)
		{
			_sliderCachedCopy = new Vector3[_sliderCachedVerts.Length];
		}
		if (_sliderCachedMesh == null)
		{
			_sliderCachedMesh = new Mesh();
		}
		GameObject sliderCachedTemplate = _sliderCachedTemplate;
		SkinnedMeshRenderer componentInChildren = sliderCachedTemplate.GetComponentInChildren<SkinnedMeshRenderer>();
		int blendShapeCount = componentInChildren.sharedMesh.blendShapeCount;
		for (int i = 0; i < blendShapeCount; i++)
		{
			float blendShapeWeight = MeshRenderer.GetBlendShapeWeight(i);
			try
			{
				string blendShapeName = componentInChildren.sharedMesh.GetBlendShapeName(i);
				// Heel and foot-arch shapes are zeroed for the bake, so heel settings do not push
				// clothing as if the body had changed shape.
				if (blendShapeName.Contains("high_heel") || blendShapeName.Contains("archoffeet"))
				{
					blendShapeWeight = 0f;
				}
			}
			catch (ArgumentException)
			{
				Debug.LogError("Found incorrect number of blend shapes on " + MeshRenderer.name + " expected; " + blendShapeCount + " found " + i, MeshRenderer);
			}
			componentInChildren.SetBlendShapeWeight(i, blendShapeWeight);
		}
		componentInChildren.BakeMesh(_sliderCachedMesh);
		_sliderCachedMesh.GetVertices(_sliderCachedMeshVerts);
		for (int j = 0; j < _sliderCachedVerts.Length; j++)
		{
			// Indexes the baked list by the template's vertex count, so the bake must produce at
			// least that many vertices.
			_sliderCachedCopy[j] = _sliderCachedMeshVerts[j] - _sliderCachedVerts[j];
		}
		foreach (KeyValuePair<PlayerClothesItem, GameObject> attachedItem in AttachedItems)
		{
			if (!attachedItem.Key.Skinned)
			{
				continue;
			}
			if (attachedItem.Value == null)
			{
				Debug.LogError("Unable to find clothing attached item while attempting deformation (" + attachedItem.Key.Name + " / " + attachedItem.Key.PlayerItemID + ")", base.gameObject);
				continue;
			}
			BodySliderDeformation bodySliderDeformation = attachedItem.Value.GetComponentInChildren<BodySliderDeformation>();
			if (bodySliderDeformation == null)
			{
				// Items without a deformation component get one added and initialised for the
				// current LOD. If that returns null, the item is skipped.
				bodySliderDeformation = BodySliderDeformation.AddAndInitialise(attachedItem.Value.GetComponentInChildren<SkinnedMeshRenderer>(), LOD);
			}
			if (!(bodySliderDeformation != null))
			{
				continue;
			}
			try
			{
				bodySliderDeformation.Apply(_sliderCachedCopy, _sliderCachedTris);
			}
			catch (IndexOutOfRangeException)
			{
				Debug.LogError("Attached item (" + attachedItem.Key.ItemID + ") " + attachedItem.Key.Name + " has broken pre-calculated morph data. " + "Clothing resizing will not work on this item.", attachedItem.Value);
				// Broken morph data is logged and the item is left undeformed in players. In the
				// editor the exception is rethrown so the error is not missed.
				if (Application.isEditor)
				{
					throw;
				}
			}
		}
	}

	/// <summary>
	/// Destroys the hidden template and baked mesh and drops the arrays. The next
	/// UpdateClothWithSliders rebuilds them, which ProcessAvatarOcclusion relies on by calling the
	/// two methods back to back.
	/// </summary>
	internal void CleanUPForUpdateClothWithSliders()
	{
		if (_sliderCachedTemplate != null)
		{
			Destroy(_sliderCachedTemplate);
			_sliderCachedTemplate = null;
		}
		_sliderCachedVerts = null;
		_sliderCachedCopy = null;
		if (_sliderCachedMesh != null)
		{
			Destroy(_sliderCachedMesh);
			_sliderCachedMesh = null;
		}
		_sliderCachedTris = null;
	}

	/// <summary>
	/// Maps a slider index to a blend shape on this skeleton and LOD, and -1 means there is none.
	/// Indices 0 to 5 set the weight at once. Higher indices only store a target, which
	/// UpdateFacialExpressions applies through FacialBlendState each frame.
	/// </summary>
	internal void UpdateFacialExpressionSlider(int index, float value)
	{
		int num = CustomisationSliderData.GetFacialShapeIndex(Details.Skeleton, LOD, index);
		if (num != -1)
		{
			if (index > 5)
			{
				_blendTargets[num] = value;
			}
			else
			{
				MeshRenderer.SetBlendShapeWeight(num, value);
			}
		}
	}

	/// <summary>
	/// For each stored target, creates its state on first sight (starting at the target value),
	/// feeds in the target, and writes the resulting weight to the body.
	/// </summary>
	private void UpdateFacialExpressions()
	{
		if (_blendTargets.Count <= 0)
		{
			return;
		}
		foreach (KeyValuePair<int, float> blendTarget in _blendTargets)
		{
			if (!_facialBlendResult.ContainsKey(blendTarget.Key))
			{
				_facialBlendResult[blendTarget.Key] = new FacialBlendState(blendTarget.Value);
			}
			_facialBlendResult[blendTarget.Key].SetTarget(blendTarget.Value);
			MeshRenderer.SetBlendShapeWeight(blendTarget.Key, _facialBlendResult[blendTarget.Key].GetSmoothedValue());
		}
	}

	/// <summary>
	/// Only the legacy skin path checks shaders after loading. With the modern skin shader this
	/// does nothing.
	/// </summary>
	private void LoadComplete()
	{
		if (!GlobalSettings.RunModernSkinShader)
		{
			StartCoroutine(SkinMaterialChecks());
		}
	}

	/// <summary>
	/// Waits one frame, then replaces any material whose shader is unsupported or has Tessellate in
	/// its name with the fallback skin shader, which is looked up once. The edit goes to
	/// sharedMaterials, so every renderer using those materials changes too. The editor is skipped.
	/// </summary>
	private IEnumerator SkinMaterialChecks()
	{
		if (Application.isEditor)
		{
			Debug.LogWarning("Skipping Material Fixing checks as we're in the editor.");
			yield break;
		}
		yield return null;
		Renderer[] componentsInChildren = Skeleton.GetComponentsInChildren<Renderer>();
		Shader validShader = null;
		if (componentsInChildren.Length != 0)
		{
			Renderer[] array = componentsInChildren;
			foreach (Renderer renderer in array)
			{
				Material[] sharedMaterials = renderer.sharedMaterials;
				foreach (Material material in sharedMaterials)
				{
					if (material.shader.isSupported && !material.shader.name.Contains("Tessellate"))
					{
						continue;
					}
					string text = material.shader.name;
					if (validShader == null)
					{
						validShader = Shader.Find(AvatarFeatures.FallbackSkinShader());
					}
					if (validShader != null && validShader.isSupported)
					{
						material.shader = validShader;
						continue;
					}
					Debug.LogError("Unable to find fallback for " + text + " and " + AvatarFeatures.FallbackSkinShader() + " cannot be loaded on this platform?");
				}
			}
		}
	}

	internal void EnableClothColliders()
	{
		if (ClothColliders != null)
		{
			Collider[] clothColliders = ClothColliders;
			foreach (Collider collider in clothColliders)
			{
				collider.enabled = true;
			}
		}
	}

	internal void DisableClothColliders()
	{
		if (ClothColliders != null)
		{
			Collider[] clothColliders = ClothColliders;
			foreach (Collider collider in clothColliders)
			{
				collider.enabled = false;
			}
		}
	}

	/// <summary>
	/// Rebuilds the bare skeleton from Details at once, without clothing or costume. Skin materials
	/// are reverted before the old skeleton is destroyed. Unlike a full load, the skeleton always
	/// goes on layer 9, no skin colours are set, and the method ends by swapping in the placeholder
	/// skin. Unity destroys the old skeleton at the end of the frame, so both exist until then.
	/// </summary>
	internal void ResetSkeletonToAvatarDefaultIgnoringCostume()
	{
		AttachedItems.Clear();
		RevertSkinTone();
		_usesCostume = false;
		if (Skeleton != null)
		{
			Destroy(Skeleton);
		}
		PlayerAvatar details = Details;
		GameObject template = SkeletonManager.GetTemplate(Details.Skeleton, LOD);
		if (template != null)
		{
			Skeleton = Instantiate(template);
			_haveReplacedBaseSkin = false;
		}
		if (Skeleton == null)
		{
			Debug.LogError("Critical Error: Unable to load basic template for skeleton: " + Details.Skeleton);
			return;
		}
		SkinnedMeshRenderer componentInChildren = Skeleton.GetComponentInChildren<SkinnedMeshRenderer>();
		if (componentInChildren == null)
		{
			Debug.LogError("LoadAvatar: Unable to find appropriate SkinnedMeshRenderer in " + Skeleton.name);
			return;
		}
		if (!OriginalMeshDict.ContainsKey(new SWTuple<int, ClothingLOD>(Details.Skeleton, LOD)))
		{
			OriginalMeshDict.Add(new SWTuple<int, ClothingLOD>(Details.Skeleton, LOD), componentInChildren.sharedMesh);
		}
		Skeleton.transform.parent = base.transform;
		Skeleton.transform.localPosition = Vector3.zero;
		Skeleton.transform.localScale = Vector3.one * SkeletonManager.GetSkeleton(Details.Skeleton).GlobalScale;
		Skeleton.transform.localRotation = Quaternion.identity;
		// A null HeadStrengths falls back to full weight on the first head shape and zero on the
		// other two.
		HeadData.SetupHead(Skeleton, details.Skeleton, details.Appearance.Head.HeadStrengths ?? new float[3] { 1f, 0f, 0f });
		MeshRenderer = componentInChildren;
		DefaultMaterial = componentInChildren.materials;
		_avatarSkinReplacementMaterials = null;
		if (details.Appearance.SliderData != null)
		{
			CustomisationSliderData.ApplyCustomisationSliders(Details.Skeleton, LOD, OriginalMeshDict[new SWTuple<int, ClothingLOD>(Details.Skeleton, LOD)], componentInChildren, details.Appearance.SliderData, this);
		}
		Skeleton.SetLayerRecursively(9);
		SetupSkinTone();
	}

	/// <summary>
	/// Cancels everything from an earlier load on this component: coroutines, including a
	/// half-finished bake, whose textures are released here, and queued occlusion jobs. The LOD
	/// downgrade applies only to avatars that are not the player's own, and only when more than 100
	/// are enabled.
	/// </summary>
	internal void LoadAvatar(PlayerAvatar data, bool isSelf, Action onLoadComplete = null, bool optimizeRedundantMeshes = true)
	{
		Loaded = false;
		Details = data;
		StopAllCoroutines();
		ReleaseBakeRenderTextures();
		_processQueue.RemoveAll((OcclusionJob j) => j.owner == this);
		if (!isSelf)
		{
			if (_numAvatars > 100 && _lod == ClothingLOD.High)
			{
				_lod = ClothingLOD.Medium;
			}
		}
		if (_currentProcessingOcclusion == this)
		{
			_currentProcessingOcclusion = null;
		}
		StartCoroutine(LoadAvatarRoutine(data, isSelf, onLoadComplete, optimizeRedundantMeshes));
	}

	/// <summary>
	/// Sets up the skeleton before any clothing is requested. Failure to instantiate the template
	/// or find its SkinnedMeshRenderer sets ErrorState and ends the load without raising OnLoad.
	/// </summary>
	private IEnumerator LoadAvatarRoutine(PlayerAvatar data, bool isSelf, Action onLoadComplete = null, bool optimizeRedundantMeshes = true)
	{
		_isSelf = isSelf;
		Reset();
		GameObject template = SkeletonManager.GetTemplate(Details.Skeleton, LOD);
		if (template != null)
		{
			Skeleton = Instantiate(template);
			_haveReplacedBaseSkin = false;
			Skeleton skeleton = SkeletonManager.GetSkeleton(Details.Skeleton);
			if (skeleton != null)
			{
				Renderer componentInChildren = Skeleton.GetComponentInChildren<Renderer>();
				bool flag = componentInChildren.sharedMaterials.Any((Material m) => !m.shader.isSupported);
				if (flag)
				{
					Debug.LogWarning("Computer is unable to render shader for skin, attempting fallback");
				}
				// The fallback material is used only for single-material skins, when the legacy
				// skin path is active or a shader cannot render.
				if ((!GlobalSettings.RunModernSkinShader || flag) && componentInChildren.sharedMaterials.Length == 1)
				{
					Material material = AssetLoader.Load<Material>(skeleton.FallbackMaterialPath);
					if ((bool)material)
					{
						componentInChildren.sharedMaterials = new Material[1] { material };
						Debug.LogWarning("Skin replaced with fallback shader.");
					}
					else
					{
						Debug.LogWarning("Unable to open fallback material for skin?");
					}
				}
			}
		}
		if (Skeleton == null)
		{
			ErrorState = true;
			Debug.LogError("Critical Error: Unable to load basic template for skeleton: " + Details.Skeleton);
			yield break;
		}
		SkinnedMeshRenderer skelRender = Skeleton.GetComponentInChildren<SkinnedMeshRenderer>();
		if (skelRender == null)
		{
			ErrorState = true;
			Debug.LogError("LoadAvatar: Unable to find appropriate SkinnedMeshRenderer in " + Skeleton.name);
			yield break;
		}
		if (!OriginalMeshDict.ContainsKey(new SWTuple<int, ClothingLOD>(Details.Skeleton, LOD)))
		{
			OriginalMeshDict.Add(new SWTuple<int, ClothingLOD>(Details.Skeleton, LOD), skelRender.sharedMesh);
		}
		Skeleton.transform.parent = base.transform;
		Skeleton.transform.localPosition = Vector3.zero;
		Skeleton.transform.localScale = Vector3.one * SkeletonManager.GetSkeleton(Details.Skeleton).GlobalScale;
		Skeleton.transform.localRotation = Quaternion.identity;
		HeadData.SetupHead(Skeleton, data.Skeleton, data.Appearance.Head.HeadStrengths ?? new float[3] { 1f, 0f, 0f });
		MeshRenderer = skelRender;
		DefaultMaterial = skelRender.materials;
		_avatarSkinReplacementMaterials = null;
		// SetupSkinTone swaps in the placeholder first, so the colours set next land on
		// placeholder instances. Their lasting effect is the recorded values, which
		// SetupSkinMaterials applies again once the real skin returns.
		SetupSkinTone();
		SkinTone = data.Appearance.SkinTone;
		SkinSpecularTone = data.Appearance.SkinSpecular;
		// Waits one frame before applying sliders.
		yield return null;
		if (data.Appearance.SliderData != null)
		{
			CustomisationSliderData.ApplyCustomisationSliders(Details.Skeleton, LOD, OriginalMeshDict[new SWTuple<int, ClothingLOD>(Details.Skeleton, LOD)], skelRender, data.Appearance.SliderData, this);
		}
		if (ForceLayer != -1)
		{
			Skeleton.SetLayerRecursively(ForceLayer);
		}
		else
		{
			Skeleton.SetLayerRecursively(isSelf ? 9 : 10);
		}
		EnableLightProbes(Skeleton);
		ResetHeightToDefault();
		ClothColliders = Skeleton.GetComponentsInChildren<Collider>();
		if (this.OnLoadSkeleton != null)
		{
			this.OnLoadSkeleton(Skeleton);
		}
		// Only avatars that are not the player's own wait here, one frame at a time, while the
		// shared loading list is full.
		while (CurrentLoadingAvatars.Count >= MaxAvatarsLoading && !isSelf)
		{
			if (_lastRemoveAllFrame != Time.frameCount)
			{
				CurrentLoadingAvatars.RemoveAll((AvatarLoaderBaseInternal a) => a == null || a.Loaded || a.ErrorState);
				_lastRemoveAllFrame = Time.frameCount;
			}
			yield return null;
		}
		// Runs the clothing stage as a nested coroutine, so stopping this component's coroutines
		// also stops it.
		yield return StartCoroutine(LoadAvatarRemainder(data, isSelf, skelRender, onLoadComplete, optimizeRedundantMeshes));
	}

	/// <summary>
	/// Chooses how clothing loads. With no clothing or a ghost avatar the load completes at once
	/// and FinaliseAvatar is skipped, so no occlusion runs. A costume item ends the scan and only
	/// it is loaded. Otherwise every item is requested.
	/// </summary>
	private IEnumerator LoadAvatarRemainder(PlayerAvatar data, bool isSelf, SkinnedMeshRenderer skelRender, Action onLoadComplete, bool optimizeRedundantMeshes)
	{
		if (!CurrentLoadingAvatars.Contains(this))
		{
			CurrentLoadingAvatars.Add(this);
		}
		int loadedClothingCount = 0;
		if (data.Clothing.Count == 0 || LoadAsGhost)
		{
			if (data.Clothing.Count == 0)
			{
				Debug.LogWarning("Player is missing clothes - not loading any");
			}
			Loaded = true;
			if (this.OnLoad != null)
			{
				this.OnLoad();
			}
			if (onLoadComplete != null)
			{
				onLoadComplete();
			}
			LoadComplete();
		}
		else
		{
			_usesCostume = false;
			foreach (PlayerClothesItem item in data.Clothing)
			{
				if (!item.Slots.Contains(ValidClothingSlots.Costume))
				{
					continue;
				}
				_usesCostume = true;
				// The downloaded costume object is passed to ManuallyAddItem as manualLoadObject,
				// so it is not downloaded a second time. FinaliseAvatar runs in the attach
				// callback, which fires even when attaching returned no result.
				string prefabURL = AppBootstrap.ToFinalResourcePath(item.PrefabURL);
				AssetLoader.Load<GameObject>(prefabURL, delegate(GameObject obj)
				{
					ManuallyAddItem(new PlayerClothesItem
					{
						Name = "Embedded Costume",
						PrefabURL = prefabURL,
						BoneName = item.BoneName,
						Appearance = item.Appearance
					}, delegate
					{
						FinaliseAvatar(skelRender, optimizeRedundantMeshes);
						Loaded = true;
						if (this.OnLoad != null)
						{
							this.OnLoad();
						}
						if (onLoadComplete != null)
						{
							onLoadComplete();
						}
						LoadComplete();
					}, "", delegate(string e)
					{
						ErrorState = true;
						Debug.LogWarning("Couldn't load a costume clothing item due to: " + e);
					}, false, true, obj);
				}, 0, delegate(string e)
				{
					ErrorState = true;
					Debug.LogWarning("Couldn't load a costume clothing item due to: " + e);
				});
				break;
			}
			if (!_usesCostume)
			{
				// Every item's callback shares one captured counter. Each callback passes in the
				// current value and stores the returned one, so completion fires once the item
				// that reaches the last index is counted.
				foreach (PlayerClothesItem clothesItem in data.Clothing)
				{
					string clothesPath = AppBootstrap.ToFinalResourcePath(clothesItem.PrefabURL);
					AssetLoader.Load<GameObject>(clothesPath, delegate(GameObject obj)
					{
						if (!(Skeleton == null))
						{
							int loadedClothingCount2 = LoadClothingItem(data, isSelf, onLoadComplete, optimizeRedundantMeshes, null, obj, clothesItem, loadedClothingCount, skelRender);
							loadedClothingCount = loadedClothingCount2;
						}
					}, 0, delegate(string e)
					{
						Debug.LogWarning("Unable to download asset for clothing - may be corrupted? " + e + ", AvID: " + data.AvatarID);
						// A failed download is still counted, so one broken item does not keep the
						// avatar from finishing.
						if (Skeleton != null) loadedClothingCount = IncrementAndAssignClothing(data, isSelf, onLoadComplete, optimizeRedundantMeshes, loadedClothingCount, skelRender);
					});
					// Requests for other players' avatars are spaced 0.1 s apart, while the
					// player's own items are all requested in the same frame.
					if (!isSelf)
					{
						yield return new WaitForSeconds(0.1f);
					}
				}
			}
		}
		if (!(MeshRenderer != null))
		{
			yield break;
		}
		// Runs once requests are issued, not once they finish, and hands the clickable the body
		// renderer.
		ClickableBaseInternal possibleClickableBase = GetComponentInChildren<ClickableBaseInternal>();
		if (possibleClickableBase != null)
		{
			possibleClickableBase.InitRenderer(MeshRenderer);
		}
	}

	/// <summary>
	/// Reverts first so that a second call does not save placeholder materials as originals. Then
	/// it saves and replaces the materials of every skinned renderer under this object, clothing
	/// included, with the shared loading material or the ghost material.
	/// </summary>
	internal void SetupSkinTone()
	{
		RevertSkinTone();
		_isNaked = true;
		SkinnedMeshRenderer[] componentsInChildren = GetComponentsInChildren<SkinnedMeshRenderer>();
		if (_avatarLoadingMaterials == null)
		{
			_avatarLoadingMaterials = new Material[1] { AssetLoader.Load<Material>("Materials/AvatarLoadingColor") };
		}
		SkinnedMeshRenderer[] array = componentsInChildren;
		foreach (SkinnedMeshRenderer skinnedMeshRenderer in array)
		{
			if (skinnedMeshRenderer.materials == null || skinnedMeshRenderer.materials.Length == 0)
			{
				continue;
			}
			_avatarRendererMaterial[skinnedMeshRenderer] = skinnedMeshRenderer.materials;
			if (LoadAsGhost)
			{
				if (GhostMaterial == null)
				{
					GhostMaterial = AssetLoader.Load<Material>("Materials/Ghosts/Ghost Shader " + UnityEngine.Random.Range(0, 8));
				}
				skinnedMeshRenderer.materials = new Material[1] { GhostMaterial };
			}
			else
			{
				skinnedMeshRenderer.materials = _avatarLoadingMaterials;
			}
		}
	}

	/// <summary>
	/// Renderers destroyed since the swap compare equal to null and are skipped. The saved map is
	/// then emptied.
	/// </summary>
	internal void RevertSkinTone()
	{
		_isNaked = false;
		foreach (KeyValuePair<Renderer, Material[]> item in _avatarRendererMaterial)
		{
			if (item.Key != null)
			{
				item.Key.materials = item.Value;
			}
		}
		_avatarRendererMaterial.Clear();
	}

	/// <summary>
	/// Scale is the avatar height times the skeleton's global scale, for example 1.1 × 0.9 = 0.99.
	/// It needs both Skeleton and Details.
	/// </summary>
	internal void ResetHeightToDefault()
	{
		Skeleton.transform.localScale = Vector3.one * Details.Appearance.Height * SkeletonManager.GetSkeleton(Details.Skeleton).GlobalScale;
	}

	/// <summary>
	/// Ignores the avatar height and uses the skeleton's global scale, or 1 when there are no
	/// Details.
	/// </summary>
	internal void ResetHeightToFixed()
	{
		Skeleton.transform.localScale = Vector3.one * (Details != null ? SkeletonManager.GetSkeleton(Details.Skeleton).GlobalScale : 1f);
	}

	internal bool HasClothing()
	{
		string reason;
		return HasClothing(out reason);
	}

	/// <summary>
	/// Collects the slots of every attached item and asks ClothingSlot.MinimumCoverage whether the
	/// skeleton is covered, giving the reason through the out parameter. Callers fall back to the
	/// placeholder skin when this is false.
	/// </summary>
	internal bool HasClothing(out string reason)
	{
		reason = "";
		List<ValidClothingSlots[]> slots = new List<ValidClothingSlots[]>();
		foreach (KeyValuePair<PlayerClothesItem, GameObject> attachedItem in AttachedItems)
		{
			slots.Add(attachedItem.Key.Slots);
		}
		bool result;
		result = ClothingSlot.MinimumCoverage(Details.Skeleton, slots.Select((ValidClothingSlots[] s) => new ClothingSlot(s)).ToArray(), out reason);
		return result;
	}

	/// <summary>
	/// Attaches one downloaded clothing prefab, using one of three modes chosen by its settings.
	/// Items that only contain skin are parented to the skeleton root. Items with a bone name are
	/// attached rigidly to a bone path taken from the settings. Everything else is treated as a
	/// skinned mesh whose bones are remapped onto the skeleton. After the skeleton check, each path
	/// ends in IncrementAndAssignClothing, even failed ones, so the load still completes.
	/// </summary>
	private int LoadClothingItem(PlayerAvatar data, bool isSelf, Action onLoadComplete, bool optimizeRedundantMeshes, Texture2D texture, GameObject obj, PlayerClothesItem clothesItem, int loadedClothingCount, SkinnedMeshRenderer mainMeshRenderer, bool tweakableTexture = false, ClothesCustomisationData customisationData = null, string url = "")
	{
		if (Skeleton == null)
		{
			Debug.Log("Skeleton has been destroyed?");
			return loadedClothingCount++;
		}
		if (!IsClothEnabled)
		{
			// Cloth is disabled on the downloaded source object, with its GameObject briefly
			// deactivated around the change.
			Cloth[] componentsInChildren = obj.GetComponentsInChildren<Cloth>(true);
			foreach (Cloth cloth in componentsInChildren)
			{
				cloth.gameObject.SetActive(false);
				cloth.enabled = false;
				cloth.gameObject.SetActive(true);
			}
		}
		GameObject gameObject = Instantiate(obj);
		gameObject.SetActive(true);
		AssetLoader.ActiveLog();
		if (gameObject == null)
		{
			Debug.LogError("Unable to instantiate clothing item prefab for " + clothesItem.ItemID + "/" + clothesItem.PrefabURL);
			return loadedClothingCount++;
		}
		gameObject.transform.position = new Vector3(0f, -10f, 0f);
		if (PlatformChecks.IsFeatureLocked() && !Application.isEditor)
		{
			Cloth[] componentsInChildren = gameObject.GetComponentsInChildren<Cloth>();
			foreach (Cloth cloth2 in componentsInChildren)
			{
				cloth2.gameObject.SetActive(false);
				cloth2.enabled = false;
				cloth2.gameObject.SetActive(true);
			}
		}
		Texture texture2 = texture;
		if (texture != null)
		{
			if (clothesItem.Appearance.Colors == null || clothesItem.Appearance.Colors.Length == 0)
			{
				Debug.Log("Unable to composite texture - Colors array is missing.");
			}
			else
			{
				// Reads colours 0, 1 and 2, so a non-empty Colors array needs at least three
				// entries.
				texture2 = ShaderMaterials.BlendWithCustomisationColour(texture, clothesItem.Appearance.Colors[0], clothesItem.Appearance.Colors[1], clothesItem.Appearance.Colors[2], null, tweakableTexture);
			}
		}
		string text = clothesItem.BoneName;
		// Prefers the settings component on the root and falls back to the first one among its
		// children.
		ClothingItemSettingsBaseInternal clothingItemSettingsBaseInternal = ((!(gameObject.GetComponent<ClothingItemSettingsBaseInternal>() != null)) ? gameObject.GetComponentInChildren<ClothingItemSettingsBaseInternal>() : gameObject.GetComponent<ClothingItemSettingsBaseInternal>());
		if (clothingItemSettingsBaseInternal != null && clothingItemSettingsBaseInternal.ExtraSettings != null)
		{
			if (clothingItemSettingsBaseInternal.ExtraSettings.Heel != null && clothingItemSettingsBaseInternal.ExtraSettings.Heel.UseHeelSettings)
			{
				ClothingItemHeelSettings heel = clothingItemSettingsBaseInternal.ExtraSettings.Heel;
				// Shapes missing from this body return -1 and are skipped. The skeleton is raised
				// by the heel height, and the feet animator sinks by the same amount.
				int blendShapeIndex = MeshRenderer.sharedMesh.GetBlendShapeIndex("Slider.high_heel");
				if (blendShapeIndex != -1)
				{
					MeshRenderer.SetBlendShapeWeight(blendShapeIndex, heel.HeelAmount);
				}
				int blendShapeIndex2 = MeshRenderer.sharedMesh.GetBlendShapeIndex("Slider.archoffeet");
				if (blendShapeIndex2 != -1)
				{
					MeshRenderer.SetBlendShapeWeight(blendShapeIndex2, heel.ArchOffset);
				}
				HeightOffset = heel.HeightOffset;
				Skeleton.transform.localPosition = new Vector3(0f, heel.HeightOffset, 0f);
				AvatarFeetCycleAnimator componentInChildren = base.gameObject.GetComponentInChildren<AvatarFeetCycleAnimator>();
				if (componentInChildren != null)
				{
					componentInChildren.FeetSinkOffset = heel.HeightOffset;
				}
			}
			if (clothingItemSettingsBaseInternal.ExtraSettings.Animations != null && clothingItemSettingsBaseInternal.ExtraSettings.Animations.Controller != null)
			{
				AvatarAnimatorBaseInternal component = GetComponent<AvatarAnimatorBaseInternal>();
				if (component != null)
				{
					component.ReplaceController(clothingItemSettingsBaseInternal.ExtraSettings.Animations);
				}
				else
				{
					Debug.Log("Unable to find animation controller");
				}
			}
		}
		if (clothingItemSettingsBaseInternal != null && clothingItemSettingsBaseInternal.ExtraSettings != null && clothingItemSettingsBaseInternal.ExtraSettings.TattooLayer != null && clothingItemSettingsBaseInternal.ExtraSettings.TattooLayer.Enabled)
		{
			SkinLayers[clothesItem] = clothingItemSettingsBaseInternal.ExtraSettings.TattooLayer;
		}
		// A replacement skin puts the real materials back, installs the replacement on the body
		// and applies the avatar colours. If the current items do not give enough coverage, the
		// placeholder skin is swapped back in.
		if (clothingItemSettingsBaseInternal != null && clothingItemSettingsBaseInternal.ReplacementSkin != null && clothingItemSettingsBaseInternal.ReplacementSkin.Length != 0)
		{
			RevertSkinTone();
			_avatarSkinReplacementMaterials = clothingItemSettingsBaseInternal.ReplacementSkin;
			MeshRenderer.materials = clothingItemSettingsBaseInternal.ReplacementSkin;
			SkinTone = data.Appearance.SkinTone;
			SkinSpecularTone = data.Appearance.SkinSpecular;
			if (!HasClothing())
			{
				SetupSkinTone();
			}
		}
		if (clothingItemSettingsBaseInternal != null && clothingItemSettingsBaseInternal.OnlyContainsSkin)
		{
			gameObject.transform.parent = Skeleton.transform;
			gameObject.transform.Neutralise();
			AttachedItems[clothesItem] = gameObject;
		}
		else if (!string.IsNullOrEmpty(text))
		{
			// The bone name only selects this mode. The bone that is actually used is the path
			// stored in the item's settings.
			text = clothingItemSettingsBaseInternal.InternalSettings.DoNotEditBonePath;
			Renderer component2 = gameObject.GetComponent<Renderer>();
			if (texture2 != null && component2 != null)
			{
				component2.material.mainTexture = texture2;
			}
			if (component2 != null)
			{
				ShaderHelpers.CheckAndReplace(component2.material, customisationData, false, LowerDetailMode);
				TweakMaterialSettings(component2.material);
			}
			GameObject gameObject2 = Skeleton.FindInChildren(text);
			if (gameObject2 == null)
			{
				Object.Destroy(gameObject);
				Debug.LogError("ERROR: Non-Skinned Clothing has invalid bone assignment, missing " + text + "/" + clothesItem.BoneName + " / " + clothesItem.PlayerItemID);
				return IncrementAndAssignClothing(data, isSelf, onLoadComplete, optimizeRedundantMeshes, loadedClothingCount, mainMeshRenderer);
			}
			Transform transform = gameObject2.transform;
			gameObject.transform.parent = transform;
			gameObject.transform.Neutralise();
			PlayerClothesData playerClothesData = null;
			// A per-player transform saved for this ItemID wins over the prefab's default offsets.
			// The first match is used.
			if (data != null && data.Appearance != null && data.Appearance.ClothesData != null && data.Appearance.ClothesData.Length != 0)
			{
				for (int i = 0; i < data.Appearance.ClothesData.Length; i++)
				{
					if (data.Appearance.ClothesData[i].ItemID == clothesItem.ItemID)
					{
						playerClothesData = data.Appearance.ClothesData[i];
						break;
					}
				}
			}
			if (playerClothesData != null)
			{
				gameObject.transform.localPosition = playerClothesData.Position;
				gameObject.transform.localRotation = playerClothesData.Rotation;
				gameObject.transform.localScale = playerClothesData.Scale;
			}
			else if (clothingItemSettingsBaseInternal != null)
			{
				gameObject.transform.localPosition = clothingItemSettingsBaseInternal.ClothingItemInternalSettings.DoNotEditOffsetPosition;
				gameObject.transform.localRotation = clothingItemSettingsBaseInternal.ClothingItemInternalSettings.DoNotEditOffsetRotation;
				gameObject.transform.localScale = clothingItemSettingsBaseInternal.ClothingItemInternalSettings.DoNotEditOffsetScale;
			}
			EnableLightProbes(gameObject);
			if (this.OnLoadClothingPart != null)
			{
				this.OnLoadClothingPart(gameObject);
			}
			AttachedItems[clothesItem] = gameObject;
		}
		else if (clothingItemSettingsBaseInternal != null)
		{
			// FindOrCreate returns per-LOD key data whose Root may be the new instance or another
			// object. The old name is kept for matching cloth colliders, because the root is
			// renamed next.
			ClothingKeyData keyData = clothingItemSettingsBaseInternal.InternalSettings.FindOrCreate(LOD, clothingItemSettingsBaseInternal);
			string name = keyData.Root.name;
			keyData.Root.name = "Clothing ID" + clothesItem.ItemID + " (" + clothesItem.Name + " )";
			keyData.Root.transform.parent = Skeleton.transform;
			keyData.Root.transform.localRotation = Quaternion.identity;
			keyData.Root.transform.localScale = Vector3.one;
			keyData.Root.transform.localPosition = Vector3.zero;
			SkinnedMeshRenderer skinnedMeshRenderer = keyData.Root.GetComponent<SkinnedMeshRenderer>();
			if (skinnedMeshRenderer == null)
			{
				skinnedMeshRenderer = keyData.Root.GetComponentInChildren<SkinnedMeshRenderer>();
			}
			if (skinnedMeshRenderer == null)
			{
				Debug.LogWarning("Unable to load clothing item " + clothesItem.ItemID + " " + gameObject.name + " is missing a SkinnedMeshRenderer?");
				if (keyData.Root != gameObject)
				{
					Object.Destroy(gameObject);
				}
				Object.Destroy(keyData.Root);
				return IncrementAndAssignClothing(data, isSelf, onLoadComplete, optimizeRedundantMeshes, loadedClothingCount, mainMeshRenderer);
			}
			if (isSelf)
			{
				skinnedMeshRenderer.updateWhenOffscreen = true;
			}
			ClothingItemSettingsBaseInternal clothingItemSettingsBaseInternal2 = keyData.Root.GetComponent<ClothingItemSettingsBaseInternal>();
			if (clothingItemSettingsBaseInternal2 == null)
			{
				clothingItemSettingsBaseInternal2 = keyData.Root.AddComponent<ClothingItemSettingsBaseInternal>();
			}
			clothingItemSettingsBaseInternal2.InternalSettings = clothingItemSettingsBaseInternal.ClothingItemInternalSettings;
			clothingItemSettingsBaseInternal2.DeletionZones = clothingItemSettingsBaseInternal.DeletionZones;
			clothingItemSettingsBaseInternal2.KeepZones = clothingItemSettingsBaseInternal.KeepZones;
			clothingItemSettingsBaseInternal2.Gender = clothingItemSettingsBaseInternal.Gender;
			clothingItemSettingsBaseInternal2.Skeleton = clothingItemSettingsBaseInternal.Skeleton;
			clothingItemSettingsBaseInternal2.SkipDeletion = clothingItemSettingsBaseInternal.SkipDeletion;
			clothingItemSettingsBaseInternal2.ObscurationDistance = clothingItemSettingsBaseInternal.ObscurationDistance;
			clothingItemSettingsBaseInternal2.ObscurationDistanceLow = clothingItemSettingsBaseInternal.ObscurationDistanceLow;
			clothingItemSettingsBaseInternal2.ObscurationDistanceHigh = clothingItemSettingsBaseInternal.ObscurationDistanceHigh;
			clothingItemSettingsBaseInternal2.Slots = clothingItemSettingsBaseInternal.Slots;
			clothingItemSettingsBaseInternal2.Layer = clothingItemSettingsBaseInternal.Layer;
			ClothingKeyData boneKeyData = clothingItemSettingsBaseInternal.ClothingItemInternalSettings.FindOrCreate(LOD, clothingItemSettingsBaseInternal);
			// Every bone the mesh was built against must exist in the skeleton. A single missing
			// bone discards the item, and the item is still counted.
			foreach (string boneTransformID in boneKeyData.BoneTransformIDs)
			{
				if (Skeleton.FindInChildren(boneTransformID) == null)
				{
					Debug.LogWarning("Unable to find " + boneTransformID + " in Skeleton for clothes " + clothesItem.ItemID + " / " + clothesItem.PlayerItemID);
					Debug.LogError("ERROR: Skinned Clothing has invalid bone structure. Aborting.");
					if (keyData.Root != gameObject)
					{
						Object.Destroy(gameObject);
					}
					Object.Destroy(keyData.Root);
					return IncrementAndAssignClothing(data, isSelf, onLoadComplete, optimizeRedundantMeshes, loadedClothingCount, mainMeshRenderer);
				}
			}
			CreateClothColliders(clothingItemSettingsBaseInternal2.InternalSettings, keyData.Root, Skeleton, name);
			// Bones are matched by name, and the resulting map is also stored on the root for
			// inspection.
			Transform[] array = BoneMapper.GetBoneTransformsFromNames(Skeleton.transform, boneKeyData.BoneTransformIDs);
			skinnedMeshRenderer.bones = array;
			ClothingDebugBones clothingDebugBones = keyData.Root.gameObject.AddComponent<ClothingDebugBones>();
			clothingDebugBones.BoneMap = array.Select((Transform t, int i) => new DebugBoneMap
			{
				orgTransform = t,
				OriginalName = boneKeyData.BoneTransformIDs[i],
				index = i
			}).ToArray();
			// Bounds are a fixed box rather than being computed from the mesh, so culling does not
			// change as geometry is deformed or deleted.
			skinnedMeshRenderer.localBounds = GenerateExpandedBounds(skinnedMeshRenderer.sharedMesh);
			skinnedMeshRenderer.sharedMesh = skinnedMeshRenderer.sharedMesh;
			if (LowerDetailMode)
			{
				Cloth component3 = skinnedMeshRenderer.GetComponent<Cloth>();
				if (component3 != null)
				{
					component3.enabled = false;
				}
			}
			Material[] materials = skinnedMeshRenderer.materials;
			foreach (Material mat in materials)
			{
				TweakMaterialSettings(mat);
			}
			bool flag = WorldManager.SceneUsingLightProbes || (LightmapSettings.lightProbes != null && LightmapSettings.lightProbes.count > 0);
			skinnedMeshRenderer.useLightProbes = flag;
			ShaderHelpers.CheckAndReplace(skinnedMeshRenderer.GetComponent<Renderer>().material, customisationData, false, LowerDetailMode);
			if (texture2 != null)
			{
				skinnedMeshRenderer.material.mainTexture = texture2;
			}
			if (this.OnLoadClothingPart != null)
			{
				this.OnLoadClothingPart(keyData.Root);
			}
			AttachedItems[clothesItem] = keyData.Root;
			// When the key data uses a different root, the instantiated prefab is no longer needed
			// and is destroyed.
			if (keyData.Root != gameObject)
			{
				Object.Destroy(gameObject);
			}
		}
		else
		{
			Object.Destroy(gameObject);
			Debug.LogError("Unable to find ClothingItemSettings for clothing item");
		}
		return IncrementAndAssignClothing(data, isSelf, onLoadComplete, optimizeRedundantMeshes, loadedClothingCount, mainMeshRenderer);
	}

	/// <summary>
	/// Ignores the mesh and returns a 2 × 3 × 2 box centred on the local origin.
	/// </summary>
	private Bounds GenerateExpandedBounds(Mesh m)
	{
		return new Bounds(Vector3.zero, new Vector3(2f, 3f, 2f));
	}

	/// <summary>
	/// Compares the count before incrementing with the last index. With 3 items the callbacks see
	/// 0, 1 and 2, and the one that sees 2 finalises. With 1 item the first callback finalises. The
	/// layer is set again on every call so that each newly attached item gets it. Returns the
	/// incremented count.
	/// </summary>
	private int IncrementAndAssignClothing(PlayerAvatar data, bool isSelf, Action onLoadComplete, bool optimizeRedundantMeshes, int loadedClothingCount, SkinnedMeshRenderer mainMeshRenderer)
	{
		if (loadedClothingCount++ >= data.Clothing.Count - 1)
		{
			FinaliseAvatar(mainMeshRenderer, optimizeRedundantMeshes);
			Loaded = true;
			if (this.OnLoad != null)
			{
				this.OnLoad();
			}
			if (onLoadComplete != null)
			{
				onLoadComplete();
			}
			LoadComplete();
		}
		if (ForceLayer != -1)
		{
			Skeleton.SetLayerRecursively(ForceLayer);
		}
		else
		{
			Skeleton.SetLayerRecursively((!isSelf) ? 10 : 9);
		}
		return loadedClothingCount;
	}

	/// <summary>
	/// Builds a clothing item from inventory data and downloads its prefab. With noCompositing the
	/// raw prefab goes straight to onDownload. Otherwise no success callback is passed to
	/// ApplyCompositing, and onDownload receives the raw prefab from the compositing error
	/// callback.
	/// </summary>
	internal static void GetClothingGameObject(InventoryClothing clothing, Action<GameObject> onDownload, Action<string> errorHandler = null, bool noCompositing = false, bool lowerDetailMode = false)
	{
		PlayerClothesItem playerClothesItem = new PlayerClothesItem();
		playerClothesItem.ItemID = clothing.ItemID;
		playerClothesItem.PlayerItemID = clothing.PlayerItemID;
		playerClothesItem.Appearance = clothing.Appearance;
		playerClothesItem.BoneName = clothing.BoneName;
		playerClothesItem.Name = clothing.Name;
		playerClothesItem.PrefabURL = clothing.ResourcePath;
		playerClothesItem.Slots = clothing.Slots;
		string prefabURL = playerClothesItem.PrefabURL;
		string text = ((playerClothesItem.Appearance != null) ? playerClothesItem.Appearance.TexturePath : "");
		Debug.Log("Loading Clothing Game Object (manually) " + prefabURL + " & " + text);
		AssetLoader.Load<GameObject>(AppBootstrap.ToFinalResourcePath(prefabURL), delegate(GameObject x)
		{
			if (noCompositing)
			{
				onDownload(x);
			}
			else
			{
				ApplyCompositing(x, null, null, delegate(string error)
				{
					Debug.LogWarning("Compositing error (" + (string.IsNullOrEmpty(text) ? "No Compositing Requested" : "") + "): " + error);
					if (onDownload != null)
					{
						onDownload(x);
					}
				}, null, lowerDetailMode);
			}
		}, 0, errorHandler);
	}

	/// <summary>
	/// Picks a random top and/or bottom and attaches each one separately, so onLoad can be called
	/// twice.
	/// </summary>
	internal void LoadDefaultClothing(bool isMissingTop, bool isMissingBottom, Action<AttachObjectResult> onLoad = null)
	{
		if (isMissingTop)
		{
			AppBootstrap.LoadRandomClothingItemWithSlot(delegate(PlayerClothesItem top)
			{
				ManuallyAddItem(top, onLoad);
			}, "top");
		}
		if (isMissingBottom)
		{
			AppBootstrap.LoadRandomClothingItemWithSlot(delegate(PlayerClothesItem bottom)
			{
				ManuallyAddItem(bottom, onLoad);
			}, "bottom");
		}
	}

	internal void ManuallyAddItem(InventoryClothing clothing, Action<AttachObjectResult> onLoad = null, string assetURL = "", Action<string> errorHandler = null, bool needTweakableTexture = false, bool finaliseWhenDone = false)
	{
		PlayerClothesItem playerClothesItem = new PlayerClothesItem();
		playerClothesItem.ItemID = clothing.ItemID;
		playerClothesItem.PlayerItemID = clothing.PlayerItemID;
		playerClothesItem.Appearance = clothing.Appearance;
		playerClothesItem.BoneName = clothing.BoneName;
		playerClothesItem.Name = clothing.Name;
		playerClothesItem.PrefabURL = clothing.ResourcePath;
		playerClothesItem.Slots = clothing.Slots;
		playerClothesItem.Layer = clothing.Layer;
		ManuallyAddItem(playerClothesItem, onLoad, assetURL, errorHandler, needTweakableTexture, finaliseWhenDone, null);
	}

	/// <summary>
	/// Loads or reuses a prefab, composites its texture when a texture path is set, and attaches
	/// it. A compositing error calls onLoad with null and attaches nothing. With finaliseWhenDone a
	/// successful attach reruns FinaliseAvatar without merging, which refreshes the skin materials
	/// and skips occlusion.
	/// </summary>
	internal void ManuallyAddItem(PlayerClothesItem item, Action<AttachObjectResult> onLoad = null, string assetURL = "", Action<string> errorHandler = null, bool needTweakableTexture = false, bool finaliseWhenDone = false, GameObject manualLoadObject = null)
	{
		string prefabURL = item.PrefabURL;
		string text = ((item.Appearance != null) ? item.Appearance.TexturePath : "");
		Debug.Log("ManuallyAddItem: Loading Item: " + AppBootstrap.ToFinalResourcePath(prefabURL) + " - " + AppBootstrap.ToFinalResourcePath(text));
		Action<GameObject> action = delegate(GameObject a)
		{
			if (text == "")
			{
				FinishCompositing(a, null);
			}
			else
			{
				ApplyCompositing(a, delegate(Texture texture)
				{
					FinishCompositing(a, texture as Texture2D);
				}, null, delegate(string error)
				{
					Debug.LogWarning("Compositing error (" + ((!string.IsNullOrEmpty(text)) ? "" : "No Compositing Requested") + "): " + error);
					if (onLoad != null)
					{
						onLoad(null);
					}
				}, null, LowerDetailMode);
			}
		};
		// A supplied object skips the download, and the rest of the flow is the same.
		if (manualLoadObject != null)
		{
			action(manualLoadObject);
		}
		else
		{
			AssetLoader.Load<GameObject>(AppBootstrap.ToFinalResourcePath(prefabURL), action, 0, errorHandler);
		}
		// A local function, so it can capture the item and options of this call.
		void FinishCompositing(GameObject assetItem, Texture2D texture2D)
		{
			AttachObjectResult attachObjectResult = ManuallyAddItem(item, assetItem, texture2D, needTweakableTexture);
			if (attachObjectResult != null)
			{
				if (finaliseWhenDone)
				{
					FinaliseAvatar(MeshRenderer, false);
				}
			}
			if (onLoad != null)
			{
				onLoad(attachObjectResult);
			}
		}
	}

	/// <summary>
	/// Attaches an item like LoadClothingItem, but returns what was attached, or null on failure.
	/// It always uses the prefab's default offsets, puts the item on layer 9 unless ForceLayer is
	/// set, and does not check skinned bones before remapping them.
	/// </summary>
	private AttachObjectResult ManuallyAddItem(PlayerClothesItem playerClothesItem, GameObject source, Texture2D texture, bool needTweakableTexture = false)
	{
		if (source == null)
		{
			Debug.LogError("Unable to instantiate null item for " + playerClothesItem.ItemID + "/" + playerClothesItem.PrefabURL);
			return null;
		}
		if (Skeleton == null)
		{
			Debug.LogError("MISSING SKELETON WHILE TRYING TO ADD ITEM!");
			return null;
		}
		GameObject gameObject = Instantiate(source);
		gameObject.SetActive(true);
		AssetLoader.ActiveLog();
		if (gameObject == null)
		{
			Debug.LogError("Unable to instantiate clothing item prefab for " + playerClothesItem.ItemID + "/" + playerClothesItem.PrefabURL);
			return null;
		}
		// An instance of an instance ends in a doubled clone suffix. This is treated as an error,
		// and the attach stops with the new object left in place.
		if (gameObject.name.Contains("(Clone)(Clone)"))
		{
			Debug.LogError("Something has gone horribly wrong, causing recursive avatar rendering.");
			return null;
		}
		bool isClothEnabled = IsClothEnabled;
		Cloth[] componentsInChildren = gameObject.GetComponentsInChildren<Cloth>();
		foreach (Cloth cloth in componentsInChildren)
		{
			if (!isClothEnabled)
			{
				cloth.gameObject.SetActive(false);
				cloth.enabled = false;
				cloth.gameObject.SetActive(true);
			}
		}
		gameObject.transform.position = new Vector3(0f, -10f, 0f);
		Debug.Log("ManuallyAddItem: Loaded Item and initialed the gameobject: " + gameObject.name);
		Texture texture2 = texture;
		if (texture != null && playerClothesItem.Appearance.Colors != null && playerClothesItem.Appearance.Colors.Length != 0)
		{
			Debug.Log("playerClothesItem.Appearance.Colors.Length = " + playerClothesItem.Appearance.Colors.Length);
			texture2 = ShaderMaterials.BlendWithCustomisationColour(texture, playerClothesItem.Appearance.Colors[0], playerClothesItem.Appearance.Colors[1], playerClothesItem.Appearance.Colors[2], null, needTweakableTexture);
		}
		ClothingItemSettingsBaseInternal clothingItemSettingsBaseInternal = ((!(gameObject.GetComponent<ClothingItemSettingsBaseInternal>() != null)) ? gameObject.GetComponentInChildren<ClothingItemSettingsBaseInternal>() : gameObject.GetComponent<ClothingItemSettingsBaseInternal>());
		Debug.Log("ManuallyAddItem: playerClothesItem.BoneName = " + playerClothesItem.BoneName);
		if (clothingItemSettingsBaseInternal != null && clothingItemSettingsBaseInternal.ExtraSettings != null)
		{
			if (clothingItemSettingsBaseInternal.ExtraSettings.Heel != null && clothingItemSettingsBaseInternal.ExtraSettings.Heel.UseHeelSettings)
			{
				ClothingItemHeelSettings heel = clothingItemSettingsBaseInternal.ExtraSettings.Heel;
				MeshRenderer.SetBlendShapeWeight(MeshRenderer.sharedMesh.GetBlendShapeIndex("Slider.high_heel"), heel.HeelAmount);
				MeshRenderer.SetBlendShapeWeight(MeshRenderer.sharedMesh.GetBlendShapeIndex("Slider.archoffeet"), heel.ArchOffset);
				HeightOffset = heel.HeightOffset;
				Skeleton.transform.localPosition = new Vector3(0f, heel.HeightOffset, 0f);
				AvatarFeetCycleAnimator componentInChildren = base.gameObject.GetComponentInChildren<AvatarFeetCycleAnimator>();
				if (componentInChildren != null)
				{
					componentInChildren.FeetSinkOffset = heel.HeightOffset;
				}
			}
			if (clothingItemSettingsBaseInternal.ExtraSettings.Animations != null && clothingItemSettingsBaseInternal.ExtraSettings.Animations.Controller != null)
			{
				AvatarAnimatorBaseInternal component = GetComponent<AvatarAnimatorBaseInternal>();
				if (component != null)
				{
					component.ReplaceController(clothingItemSettingsBaseInternal.ExtraSettings.Animations);
				}
				else
				{
					Debug.Log("Unable to find animation controller");
				}
			}
			if (clothingItemSettingsBaseInternal.ExtraSettings.TattooLayer != null && clothingItemSettingsBaseInternal.ExtraSettings.TattooLayer.Enabled)
			{
				SkinLayers[playerClothesItem] = clothingItemSettingsBaseInternal.ExtraSettings.TattooLayer;
			}
		}
		if (clothingItemSettingsBaseInternal != null && clothingItemSettingsBaseInternal.ReplacementSkin != null && clothingItemSettingsBaseInternal.ReplacementSkin.Length != 0)
		{
			RevertSkinTone();
			_avatarSkinReplacementMaterials = clothingItemSettingsBaseInternal.ReplacementSkin;
			MeshRenderer.materials = clothingItemSettingsBaseInternal.ReplacementSkin;
			SkinTone = Details.Appearance.SkinTone;
			SkinSpecularTone = Details.Appearance.SkinSpecular;
		}
		if (clothingItemSettingsBaseInternal != null && clothingItemSettingsBaseInternal.OnlyContainsSkin)
		{
			gameObject.transform.parent = Skeleton.transform;
			gameObject.transform.Neutralise();
			AttachedItems[playerClothesItem] = gameObject;
			// Skin-only items report the body's material as their main material.
			return new AttachObjectResult(gameObject, texture2, texture, MeshRenderer.material);
		}
		if (!string.IsNullOrEmpty(playerClothesItem.BoneName))
		{
			Renderer renderer = gameObject.GetComponentInChildren<Renderer>();
			if (texture2 != null && renderer != null)
			{
				renderer.material.mainTexture = texture2;
			}
			// Bone-attached items are parented to the bone path from their settings. A missing
			// bone destroys the instance and returns null.
			GameObject gameObject2 = Skeleton.FindInChildren(clothingItemSettingsBaseInternal.InternalSettings.DoNotEditBonePath);
			if (gameObject2 == null)
			{
				Debug.Log("Unable to find " + clothingItemSettingsBaseInternal.InternalSettings.DoNotEditBonePath + " in Skeleton " + Skeleton.name);
				Object.Destroy(gameObject);
				return null;
			}
			Transform transform2 = gameObject2.transform;
			gameObject.transform.parent = transform2;
			gameObject.transform.Neutralise();
			if (clothingItemSettingsBaseInternal != null)
			{
				gameObject.transform.localPosition = clothingItemSettingsBaseInternal.ClothingItemInternalSettings.DoNotEditOffsetPosition;
				gameObject.transform.localRotation = clothingItemSettingsBaseInternal.ClothingItemInternalSettings.DoNotEditOffsetRotation;
				gameObject.transform.localScale = clothingItemSettingsBaseInternal.ClothingItemInternalSettings.DoNotEditOffsetScale;
			}
			else
			{
				Debug.LogWarning("Unable to find settings component in attachment prefab.");
			}
			if (ForceLayer != -1)
			{
				Skeleton.SetLayerRecursively(ForceLayer);
			}
			else
			{
				gameObject.SetLayerRecursively(9);
			}
			if (renderer != null)
			{
				TweakMaterialSettings(renderer.material);
			}
			EnableLightProbes(gameObject);
			AttachedItems[playerClothesItem] = gameObject;
			return new AttachObjectResult(gameObject, texture2, texture, (!(renderer != null)) ? null : renderer.material);
		}
		if (clothingItemSettingsBaseInternal != null)
		{
			ClothingKeyData keyData = clothingItemSettingsBaseInternal.InternalSettings.FindOrCreate(LOD, clothingItemSettingsBaseInternal);
			string name = keyData.Root.name;
			keyData.Root.name = "Clothing PID" + playerClothesItem.ItemID;
			keyData.Root.transform.parent = Skeleton.transform;
			keyData.Root.transform.localRotation = Quaternion.identity;
			keyData.Root.transform.localScale = Vector3.one;
			keyData.Root.transform.localPosition = Vector3.zero;
			SkinnedMeshRenderer skinnedMeshRenderer = keyData.Root.GetComponent<SkinnedMeshRenderer>();
			if (skinnedMeshRenderer == null)
			{
				skinnedMeshRenderer = keyData.Root.GetComponentInChildren<SkinnedMeshRenderer>();
			}
			if (skinnedMeshRenderer == null)
			{
				Debug.LogWarning("Unable to load clothing item " + gameObject.name + " is missing a SkinnedMeshRenderer?");
				return null;
			}
			ClothingItemSettingsBaseInternal clothingItemSettingsBaseInternal2 = keyData.Root.GetComponent<ClothingItemSettingsBaseInternal>();
			if (clothingItemSettingsBaseInternal2 == null)
			{
				clothingItemSettingsBaseInternal2 = keyData.Root.AddComponent<ClothingItemSettingsBaseInternal>();
			}
			clothingItemSettingsBaseInternal2.InternalSettings = clothingItemSettingsBaseInternal.ClothingItemInternalSettings;
			clothingItemSettingsBaseInternal2.DeletionZones = clothingItemSettingsBaseInternal.DeletionZones;
			clothingItemSettingsBaseInternal2.KeepZones = clothingItemSettingsBaseInternal.KeepZones;
			clothingItemSettingsBaseInternal2.Gender = clothingItemSettingsBaseInternal.Gender;
			clothingItemSettingsBaseInternal2.Skeleton = clothingItemSettingsBaseInternal.Skeleton;
			clothingItemSettingsBaseInternal2.SkipDeletion = clothingItemSettingsBaseInternal.SkipDeletion;
			clothingItemSettingsBaseInternal2.ObscurationDistance = clothingItemSettingsBaseInternal.ObscurationDistance;
			clothingItemSettingsBaseInternal2.ObscurationDistanceLow = clothingItemSettingsBaseInternal.ObscurationDistanceLow;
			clothingItemSettingsBaseInternal2.ObscurationDistanceHigh = clothingItemSettingsBaseInternal.ObscurationDistanceHigh;
			clothingItemSettingsBaseInternal2.Slots = clothingItemSettingsBaseInternal.Slots;
			clothingItemSettingsBaseInternal2.Layer = clothingItemSettingsBaseInternal.Layer;
			ClothingKeyData boneKeyData = clothingItemSettingsBaseInternal.ClothingItemInternalSettings.FindOrCreate(LOD, clothingItemSettingsBaseInternal);
			Transform[] array = BoneMapper.GetBoneTransformsFromNames(Skeleton.transform, boneKeyData.BoneTransformIDs);
			skinnedMeshRenderer.bones = array;
			ClothingDebugBones clothingDebugBones = keyData.Root.gameObject.AddComponent<ClothingDebugBones>();
			clothingDebugBones.BoneMap = array.Select((Transform t, int i) => new DebugBoneMap
			{
				orgTransform = t,
				OriginalName = boneKeyData.BoneTransformIDs[i],
				index = i
			}).ToArray();
			CreateClothColliders(clothingItemSettingsBaseInternal2.InternalSettings, keyData.Root, Skeleton, name);
			Mesh mesh = skinnedMeshRenderer.sharedMesh;
			// The recalculated bounds are then replaced by the fixed box from
			// GenerateExpandedBounds.
			mesh.RecalculateBounds();
			skinnedMeshRenderer.sharedMesh = mesh;
			skinnedMeshRenderer.localBounds = GenerateExpandedBounds(skinnedMeshRenderer.sharedMesh);
			skinnedMeshRenderer.materials = skinnedMeshRenderer.materials;
			skinnedMeshRenderer.sharedMesh = skinnedMeshRenderer.sharedMesh;
			Material[] materials = skinnedMeshRenderer.materials;
			foreach (Material mat in materials)
			{
				TweakMaterialSettings(mat);
			}
			bool useLightProbes = WorldManager.SceneUsingLightProbes || (LightmapSettings.lightProbes != null && LightmapSettings.lightProbes.count > 0);
			skinnedMeshRenderer.useLightProbes = useLightProbes;
			if (texture2 != null)
			{
				skinnedMeshRenderer.material.mainTexture = texture2;
			}
			if (ForceLayer != -1)
			{
				Skeleton.SetLayerRecursively(ForceLayer);
			}
			else
			{
				keyData.Root.SetLayerRecursively(9);
			}
			AttachedItems[playerClothesItem] = keyData.Root;
			Renderer componentInChildren2 = keyData.Root.GetComponentInChildren<Renderer>();
			if (keyData.Root != gameObject)
			{
				Object.Destroy(gameObject);
			}
			return new AttachObjectResult(keyData.Root, texture2, texture, (!(componentInChildren2 != null)) ? null : componentInChildren2.material);
		}
		Debug.LogError("Unable to find ClothingItemSettings for clothing item");
		return null;
	}

	/// <summary>
	/// Light probes are used when the world says so or the scene has baked probes. Every mesh and
	/// skinned renderer under the instance gets the same flag.
	/// </summary>
	private static void EnableLightProbes(GameObject instance)
	{
		bool flag = WorldManager.SceneUsingLightProbes || (LightmapSettings.lightProbes != null && LightmapSettings.lightProbes.count > 0);
		if (instance == null)
		{
			return;
		}
		MeshRenderer[] componentsInChildren = instance.GetComponentsInChildren<MeshRenderer>();
		SkinnedMeshRenderer[] componentsInChildren2 = instance.GetComponentsInChildren<SkinnedMeshRenderer>();
		MeshRenderer[] array = componentsInChildren;
		foreach (MeshRenderer meshRenderer in array)
		{
			meshRenderer.useLightProbes = flag;
		}
		SkinnedMeshRenderer[] array2 = componentsInChildren2;
		foreach (SkinnedMeshRenderer skinnedMeshRenderer in array2)
		{
			skinnedMeshRenderer.useLightProbes = flag;
		}
	}

	/// <summary>
	/// Skin materials are set up first, then the occlusion coroutine starts with the renderer
	/// captured when loading began.
	/// </summary>
	private void FinaliseAvatar(SkinnedMeshRenderer mainMeshRenderer, bool mergeMeshes)
	{
		Debug.Log("FinaliseAvatar " + Details.AvatarID + " SkinLayers.Count=" + SkinLayers.Count);
		SetupSkinMaterials();
		StartCoroutine(ProcessAvatarOcclusion(mainMeshRenderer, mergeMeshes));
	}

	/// <summary>
	/// With tattoo layers, the body gets a new material array the length of its base skin. Only the
	/// first slot is filled, with a fresh instance of the base material, which BakeSkinLayers then
	/// reads and writes. Without layers, the recorded colours are reapplied and the placeholder
	/// returns if coverage is not enough.
	/// </summary>
	private void SetupSkinMaterials()
	{
		RevertSkinTone();
		if (SkinLayers.Count > 0)
		{
			Material[] materials = MeshRenderer.materials;
			if (_avatarSkinReplacementMaterials == null)
			{
				materials = new Material[DefaultMaterial.Length];
				materials[0] = Object.Instantiate(DefaultMaterial.First());
			}
			else
			{
				materials = new Material[_avatarSkinReplacementMaterials.Length];
				materials[0] = Object.Instantiate(_avatarSkinReplacementMaterials.First());
			}
			MeshRenderer.materials = materials;
			StartCoroutine(BakeSkinLayers());
		}
		else
		{
			SkinTone = _lastSetSkinColor;
			SkinSpecularTone = _lastSetSkinSpecularColor;
			if (!HasClothing())
			{
				SetupSkinTone();
			}
		}
	}

	/// <summary>
	/// Composites tattoo layers into the skin's textures on the GPU. Three 2048 × 2048 temporaries
	/// hold albedo, specular and normal. Each is seeded from the base material, and each layer is
	/// blended in, waiting a frame after every blit. The results are written back into the first
	/// skin material before the temporaries are released.
	/// </summary>
	private IEnumerator BakeSkinLayers()
	{
		Debug.Log("BakeSkinLayers SkinLayers.Count=" + SkinLayers.Count + " SkinMaterials.Count=" + MeshRenderer.materials.Length + " (MeshRenderer.materials == DefaultMaterial) is " + (MeshRenderer.materials.First() == DefaultMaterial.First()));
		int w = 2048;
		int h = 2048;
		int num4 = 0;
		Profiler.BeginSample("BakeSkinLayers: Setup");
		RenderTexture rt = RenderTexture.GetTemporary(w, h, num4, RenderTextureFormat.ARGB32);
		RenderTexture rt2 = RenderTexture.GetTemporary(w, h, num4, RenderTextureFormat.ARGB32);
		RenderTexture rt3 = RenderTexture.GetTemporary(w, h, num4, RenderTextureFormat.ARGB32);
		_bakeRenderTextures = new RenderTexture[3] { rt, rt2, rt3 };
		Dictionary<TextureBlendMode, Shader> dictionary = new Dictionary<TextureBlendMode, Shader>();
		// The masked shader is cached up front because the specular and normal blits always use
		// it, whatever blend mode a layer has.
		dictionary[TextureBlendMode.Masked] = Shader.Find(PaintDecalLayer.ShaderLookup[TextureBlendMode.Masked]);
		Material[] oldSkin = MeshRenderer.materials;
		Material mat = oldSkin.First();
		bool flag = mat.HasProperty("_SpecTex");
		Profiler.EndSample();
		Profiler.BeginSample("BakeSkinLayers: Blits");
		Texture mainTexture = mat.GetTexture("_MainTex");
		Graphics.Blit(mainTexture, rt);
		Texture bumpMap = mat.GetTexture("_BumpMap");
		Graphics.Blit(bumpMap, rt3);
		if (flag)
		{
			Texture sourceTexture = mat.GetTexture("_SpecTex");
			Graphics.Blit(sourceTexture, rt2);
		}
		Profiler.EndSample();
		Profiler.BeginSample("BakeSkinLayers: Layers");
		// Layers are applied in descending order of Type, so layers of a lower type are drawn
		// later, over the earlier ones.
		foreach (KeyValuePair<PlayerClothesItem, ClothingSkinLayer> skinLayer in SkinLayers.OrderByDescending((KeyValuePair<PlayerClothesItem, ClothingSkinLayer> x) => x.Value.Type))
		{
			ClothingSkinLayer value = skinLayer.Value;
			if (!dictionary.ContainsKey(value.Blend))
			{
				dictionary[value.Blend] = Shader.Find(PaintDecalLayer.ShaderLookup[value.Blend]);
			}
			// This mask mode skips the albedo blit, but the layer's albedo is still the mask for
			// its specular and normal blits.
			if ((bool)value.Albedo && value.MaskMode != ClothingSkinLayerMaskMode.UseAlbedoAlphaIgnoringAlbedo)
			{
				Shader shader = dictionary[value.Blend];
				Material material = new Material(shader);
				material.SetTexture("_MainTex", value.Albedo);
				material.SetTexture("_MaskTex", value.Albedo);
				Graphics.Blit(value.Albedo, rt, material);
				yield return null;
			}
			// Specular is baked only when the base material has a _SpecTex.
			if ((bool)value.MetalSmoothness && flag)
			{
				Shader shader2 = dictionary[TextureBlendMode.Masked];
				Material material2 = new Material(shader2);
				material2.SetTexture("_MainTex", value.MetalSmoothness);
				material2.SetTexture("_MaskTex", value.Albedo);
				Graphics.Blit(value.MetalSmoothness, rt2, material2);
				yield return null;
			}
			if ((bool)value.Normal)
			{
				Shader shader3 = dictionary[TextureBlendMode.Masked];
				Material material3 = new Material(shader3);
				material3.SetTexture("_MainTex", value.Normal);
				material3.SetTexture("_MaskTex", value.Albedo);
				Graphics.Blit(value.Normal, rt3, material3);
				yield return null;
			}
		}
		Profiler.EndSample();
		Profiler.BeginSample("BakeSkinLayers: Grabs");
		mat.SetTexture("_MainTex", ObjectSpawner.FillArray(rt, false));
		mat.SetTexture("_BumpMap", ObjectSpawner.FillArray(rt3, false));
		if (flag)
		{
			mat.SetTexture("_SpecTex", ObjectSpawner.FillArray(rt2, false));
		}
		Profiler.EndSample();
		Profiler.BeginSample("BakeSkinLayers: Teardown");
		// The original array holds the material just edited, so reassigning it keeps the baked
		// textures. The colours are reapplied afterwards.
		MeshRenderer.materials = oldSkin;
		SkinTone = _lastSetSkinColor;
		SkinSpecularTone = _lastSetSkinSpecularColor;
		RenderTexture.ReleaseTemporary(rt);
		RenderTexture.ReleaseTemporary(rt2);
		RenderTexture.ReleaseTemporary(rt3);
		_bakeRenderTextures = null;
		if (!HasClothing())
		{
			SetupSkinTone();
		}
		Profiler.EndSample();
		yield return null;
	}

	private void OnEnable()
	{
		_numAvatars++;
	}

	private void OnDisable()
	{
		_numAvatars--;
		if (_currentProcessingOcclusion == this)
		{
			_currentProcessingOcclusion = null;
		}
	}

	private void OnDestroy()
	{
		ReleaseBakeRenderTextures();
	}

	/// <summary>
	/// Clearing the field after release means a later call, such as from OnDestroy, does not
	/// release the same textures again.
	/// </summary>
	private void ReleaseBakeRenderTextures()
	{
		if (_bakeRenderTextures != null)
		{
			foreach (RenderTexture bakeTexture in _bakeRenderTextures)
			{
				RenderTexture.ReleaseTemporary(bakeTexture);
			}
			_bakeRenderTextures = null;
		}
	}

	/// <summary>
	/// Two passes run when merging is on. First, each attached skinned item trims the body through
	/// DeleteUnwantedGeometry, then clothing is deformed to the sliders again and the slider cache
	/// is freed. Second, unless features are locked or a stored preference turns it off, pairs of
	/// clothing items cut vertices from the lower item where the upper one covers it.
	/// </summary>
	private IEnumerator ProcessAvatarOcclusion(SkinnedMeshRenderer mainMesh, bool mergeMeshes = true)
	{
		if (!mergeMeshes)
		{
			Optimised = true;
			yield break;
		}
		OcclusionProcessingStep = 1;
		if (mainMesh == null)
		{
			Debug.LogError("MainMesh is null! Unable to process occlusion information.");
			string text = "Details: AvID: " + Details.AvatarID;
			Debug.LogError(text);
			yield break;
		}
		Debug.Log(string.Concat("Processing avatar occlusion on ", mainMesh.name, " merging: ", mergeMeshes, " Details: AvID: ", Details.AvatarID));
		int attachedItemsCount = AttachedItems.Count;
		if (attachedItemsCount == 0)
		{
			Debug.LogWarning("Processing avatar occlusion for character with no items?");
		}
		OcclusionProcessingStep = 2;
		// Items are sorted by the top of their mesh bounds plus 100 per layer, highest first.
		// Example: a layer-1 item topping out at 1.4 scores 101.4 and goes ahead of a layer-0 item
		// at 1.7.
		List<KeyValuePair<PlayerClothesItem, GameObject>> orderedItems = AttachedItems
			.Where((KeyValuePair<PlayerClothesItem, GameObject> x) => x.Value != null && x.Value.GetComponentInChildren<SkinnedMeshRenderer>() != null)
			.OrderByDescending((KeyValuePair<PlayerClothesItem, GameObject> x) =>
			{
				float height = x.Value.GetComponentInChildren<SkinnedMeshRenderer>().sharedMesh.bounds.max.y;
				ClothingItemSettingsBaseInternal settings = x.Value.GetComponent<ClothingItemSettingsBaseInternal>();
				if (settings != null)
				{
					height += (byte)settings.Layer * 100;
				}
				return height;
			})
			.ToList();
		OcclusionProcessingStep = 3;
		int count = orderedItems.Count;
		if (count <= 0)
		{
			string text = "Processing avatar occlusion cancelled because of no SkinnedMeshRenderer for AvID: " + Details.AvatarID;
			Debug.Log(text);
			yield break;
		}
		foreach (KeyValuePair<PlayerClothesItem, GameObject> item in orderedItems)
		{
			yield return StartCoroutine(DeleteUnwantedGeometry(item.Value, mainMesh));
			yield return null;
		}
		UpdateClothWithSliders();
		CleanUPForUpdateClothWithSliders();
		OcclusionProcessingStep = 4;
		yield return null;
		if (!PlatformChecks.IsFeatureLocked() && orderedItems.Count >= 1)
		{
			bool value = PlayerPrefs.GetInt("space.others.occlusion", 0) != 0;
			if (!value)
			{
				List<Mesh> meshesToUpload = new List<Mesh>();
				// Sorted by layer, highest first, with the body appended last. The outer index
				// picks the covering item, and later entries are the ones that may be cut.
				List<GameObject> allInScene2 = orderedItems.Select((KeyValuePair<PlayerClothesItem, GameObject> x) => x.Value)
					.Where((GameObject x) =>
					{
						SkinnedMeshRenderer renderer = x.GetComponentInChildren<SkinnedMeshRenderer>();
						return renderer != null && renderer.sharedMesh != null;
					})
					.OrderByDescending((GameObject x) =>
					{
						ClothingItemSettingsBaseInternal settings = x.GetComponent<ClothingItemSettingsBaseInternal>();
						return settings == null ? 0 : (int)(byte)settings.Layer;
					})
					.ToList();
				allInScene2.Add(mainMesh.gameObject);
				for (int i = 0; i < allInScene2.Count - 1; i++)
				{
					for (int j = i + 1; j < allInScene2.Count - 1; j++)
					{
						OcclusionProcessingStep = 5;
						GameObject target = allInScene2[i];
						GameObject gameObject = allInScene2[j];
						if (target == null || gameObject == null)
						{
							continue;
						}
						SkinnedMeshRenderer skin = gameObject.GetComponent<SkinnedMeshRenderer>();
						SkinnedMeshRenderer skin2 = target.GetComponent<SkinnedMeshRenderer>();
						if (skin != null && skin2 != null)
						{
							// Pairs are skipped when either mesh has Cloth, they share a
							// compatible fitting tag, their bounds do not meet, the lower item
							// uses a tessellation shader, or the lower item is marked
							// SkipDeletion.
							if (skin.GetComponent<Cloth>() != null || skin2.GetComponent<Cloth>() != null)
							{
								continue;
							}
							ClothingItemSettingsBaseInternal worn = target.GetComponent<ClothingItemSettingsBaseInternal>();
							ClothingItemSettingsBaseInternal clothingItemSettingsBaseInternal = gameObject.GetComponent<ClothingItemSettingsBaseInternal>();
							if (worn != null && clothingItemSettingsBaseInternal != null && worn.ExtraSettings != null && clothingItemSettingsBaseInternal.ExtraSettings != null && worn.ExtraSettings.Fitting != null && clothingItemSettingsBaseInternal.ExtraSettings.Fitting != null && worn.ExtraSettings.Fitting.CompatibleTags != null && clothingItemSettingsBaseInternal.ExtraSettings.Fitting.CompatibleTags != null && worn.ExtraSettings.Fitting.CompatibleTags.Intersect(clothingItemSettingsBaseInternal.ExtraSettings.Fitting.CompatibleTags).Any())
							{
								continue;
							}
							if (!skin.bounds.Intersects(skin2.bounds))
							{
								continue;
							}
							Debug.Log("Doing Mesh Deletion from top " + skin2.name + " to bottom " + skin.name);
							Renderer[] components = gameObject.GetComponents<Renderer>();
							if (components.Any((Renderer r) => r.sharedMaterials.Any((Material m) => m.shader.name.Contains("Tessell"))))
							{
								continue;
							}
							bool mergeVertLists = false;
							if (clothingItemSettingsBaseInternal != null && clothingItemSettingsBaseInternal.SkipDeletion)
							{
								continue;
							}
							Bounds[] deletionZones = null;
							if (worn != null && worn.DeletionZones != null && worn.DeletionZones.Length != 0 && clothingItemSettingsBaseInternal != null && (byte)clothingItemSettingsBaseInternal.Layer <= (byte)worn.Layer)
							{
								deletionZones = worn.DeletionZones;
							}
							bool debug = false;
							OcclusionProcessingStep = 6;
							yield return StartCoroutine(ProcessItemOcclusion(skin.sharedMesh, skin2.sharedMesh, mergeVertLists, deletionZones, delegate(Mesh results)
							{
								skin.sharedMesh = results;
								skin.localBounds = GenerateExpandedBounds(results);
								meshesToUpload.Add(results);
							}, debug));
						}
						yield return null;
					}
				}
				foreach (Mesh item2 in meshesToUpload)
				{
					// Uploading with markNoLongerReadable frees the CPU copy, so these meshes
					// cannot be read or edited afterwards.
					item2.UploadMeshData(true);
				}
			}
		}
		OcclusionProcessingStep = 11;
		yield return null;
		Optimised = true;
		// Only the player's own avatar keeps a readable body mesh, so later skin edits and
		// restores can still change it.
		if (!_isSelf)
		{
			Mesh sharedMesh = mainMesh.sharedMesh;
			sharedMesh.UploadMeshData(true);
		}
	}

	/// <summary>
	/// Drops queued jobs whose owner has been destroyed, so they stop blocking other avatars.
	/// </summary>
	internal static void ResetOcclusionCalculations()
	{
		_processQueue.RemoveAll((OcclusionJob p) => p.owner == null);
	}

	/// <summary>
	/// Rebuilds cloth colliders from the item's settings. Each Cloth has its collider lists cleared
	/// and its solver frequency scaled as 120 / (vertices / 5000), so 2500 vertices give 240 and
	/// 10000 give 60. A new disabled collider object is then placed under each configured bone.
	/// Settings whose bone is missing are skipped.
	/// </summary>
	protected static void CreateClothColliders(ClothingItemInternalSettings settings, GameObject clothing, GameObject skeleton, string originalName)
	{
		ClothingColliderSettings[] colliderSettings = settings.DoNotEditClothColliders;
		Cloth[] cloths = clothing.GetComponentsInChildren<Cloth>(true);
		foreach (Cloth cloth in cloths)
		{
			if ((UseAccelleratedCloth || !IsClothEnabled) && cloth.enabled)
			{
				cloth.gameObject.SetActive(false);
				cloth.enabled = false;
				cloth.gameObject.SetActive(true);
			}
			int vertexCount = cloth.coefficients.Length;
			cloth.clothSolverFrequency = 120 / ((float)vertexCount / 5000f);
			cloth.capsuleColliders = new CapsuleCollider[0];
			cloth.sphereColliders = new ClothSphereColliderPair[0];
		}
		foreach (ClothingColliderSettings colliderSetting in colliderSettings)
		{
			GameObject bone = skeleton.FindInChildren(colliderSetting.BoneParent);
			if (bone == null)
			{
				continue;
			}
			GameObject colliderObject = new GameObject("Clothing Cloth Collider - " + clothing.name);
			colliderObject.transform.parent = bone.transform;
			colliderObject.transform.localPosition = colliderSetting.TransformPosition;
			colliderObject.transform.localRotation = Quaternion.Euler(colliderSetting.TransformRotation);
			colliderObject.transform.localScale = colliderSetting.TransformScale;
			if (colliderSetting.ColliderCapsule)
			{
				CapsuleCollider capsule = colliderObject.AddComponent<CapsuleCollider>();
				capsule.center = colliderSetting.ColliderOffset;
				capsule.direction = colliderSetting.ColliderAxis;
				capsule.radius = colliderSetting.ColliderSize.x;
				capsule.height = colliderSetting.ColliderSize.y;
				capsule.enabled = false;
				bool found = false;
				foreach (Cloth cloth in cloths)
				{
					// A cloth matches when its name equals the configured name, or it carries the
					// renamed root's name and the configuration names the original root, or it is
					// the only cloth. Only the first match receives the collider, appended by
					// copying the list into one that is one longer.
					if (cloth.name != colliderSetting.ClothObjectName && (cloth.name != clothing.name || colliderSetting.ClothObjectName != originalName) && cloths.Length != 1)
					{
						continue;
					}
					found = true;
					CapsuleCollider[] existing = cloth.capsuleColliders;
					CapsuleCollider[] combined = new CapsuleCollider[existing.Length + 1];
					Array.Copy(existing, 0, combined, 0, existing.Length);
					combined[existing.Length] = capsule;
					cloth.capsuleColliders = combined;
					break;
				}
				if (!found)
				{
					Debug.LogWarning("Unable to find internal cloth reference for " + colliderSetting.ClothObjectName + ", passing original name " + originalName + " looking on " + clothing.name);
				}
			}
			if (colliderSetting.ColliderSphere)
			{
				SphereCollider sphere = colliderObject.AddComponent<SphereCollider>();
				sphere.center = colliderSetting.ColliderOffset;
				sphere.radius = colliderSetting.ColliderSize.x;
				sphere.enabled = false;
				SphereCollider childSphere = null;
				// A child sphere under another bone turns the entry into a sphere pair, which
				// Unity's Cloth treats as a capsule between the two spheres.
				if (colliderSetting.Child != null && colliderSetting.Child.ColliderSphere)
				{
					GameObject childBone = skeleton.FindInChildren(colliderSetting.Child.BoneParent);
					if (childBone != null)
					{
						GameObject childObject = new GameObject("Clothing Cloth Collider - Child " + clothing.name);
						childObject.transform.parent = childBone.transform;
						childObject.transform.localPosition = colliderSetting.Child.TransformPosition;
						childObject.transform.localRotation = Quaternion.Euler(colliderSetting.Child.TransformRotation);
						childObject.transform.localScale = colliderSetting.Child.TransformScale;
						childSphere = childObject.AddComponent<SphereCollider>();
						childSphere.center = colliderSetting.Child.ColliderOffset;
						childSphere.radius = colliderSetting.Child.ColliderSize.x;
						childSphere.enabled = false;
					}
				}
				bool found = false;
				foreach (Cloth cloth in cloths)
				{
					if (cloth.name != colliderSetting.ClothObjectName && (cloth.name != clothing.name || colliderSetting.ClothObjectName != originalName) && cloths.Length != 1)
					{
						continue;
					}
					found = true;
					ClothSphereColliderPair[] existing = cloth.sphereColliders;
					ClothSphereColliderPair[] combined = new ClothSphereColliderPair[existing.Length + 1];
					Array.Copy(existing, 0, combined, 0, existing.Length);
					if (childSphere != null)
					{
						combined[existing.Length] = new ClothSphereColliderPair(sphere, childSphere);
					}
					else
					{
						combined[existing.Length] = new ClothSphereColliderPair(sphere);
					}
					cloth.sphereColliders = combined;
					break;
				}
				if (!found)
				{
					Debug.LogWarning("Unable to find internal cloth reference for " + colliderSetting.ClothObjectName + ", passing original name " + originalName + " looking on " + clothing.name);
				}
			}
		}
	}

	/// <summary>
	/// Finds which vertices of the lower mesh stay visible under the upper mesh and builds the
	/// trimmed result. The coroutine waits until no live job is queued, then registers its own, so
	/// one avatar's search runs at a time. The search runs on a thread-pool worker over copied
	/// arrays, while this coroutine polls its flags each frame. The job is removed before the mesh
	/// is rebuilt, so the next search can start.
	/// </summary>
	private IEnumerator ProcessItemOcclusion(Mesh bottom, Mesh top, bool fold, Bounds[] deletionZones, Action<Mesh> onDone, bool debug)
	{
		OcclusionItemState state = new OcclusionItemState();
		state.sourceMesh = bottom;
		state.deletionBounds = deletionZones;
		state.owner = this;
		state.debugDraw = false;
		while (_processQueue.Count((OcclusionJob j) => j.owner != null) >= 1)
		{
			yield return null;
		}
		_processQueue.RemoveAll((OcclusionJob j) => j.owner == null);
		OcclusionJob job = default(OcclusionJob);
		job.owner = this;
		job.jobId = ++_processJobID;
		_processQueue.Add(job);
		OcclusionProcessingStep = 100;
		Profiler.BeginSample("Item Occlusion: setup", this);
		Mesh sourceMesh = state.sourceMesh;
		Vector3[] vertices = sourceMesh.vertices;
		state.keepVertices = ObjectSpawner.FillArray(new bool[vertices.Length], false);
		state.hitCount = 0;
		state.sourceNormals = sourceMesh.normals;
		state.sourceVertices = vertices;
		state.targetTriangles = top.triangles;
		state.targetVertices = top.vertices;
		state.targetNormals = top.normals;
		Bounds topBounds = top.bounds;
		// The search area is the upper mesh's bounds enlarged by 0.1 on each axis.
		state.searchBounds = new Bounds(new Vector3(topBounds.center.x, topBounds.center.y, topBounds.center.z), new Vector3(topBounds.size.x + 0.1f, topBounds.size.y + 0.1f, topBounds.size.z + 0.1f));
		state.processedCount = 0;
		state.duplicateCount = 0;
		state.vertexWeights = new float[state.sourceVertices.Length];
		state.octTree = new APAObjectDictionary();
		Profiler.EndSample();
		Profiler.BeginSample("Item Occlusion: building oct-tree", this);
		if (UseOctTree)
		{
			state.octTree.Init(top);
		}
		Profiler.EndSample();
		OcclusionProcessingStep = 101;
		// Every lookup entry starts at -1 and every keep flag at false. BuildVertexLookup fills in
		// the lookup, and this coroutine waits for isBuildDone.
		state.vertexLookup = ObjectSpawner.FillArray(new int[state.sourceVertices.Length], -1);
		state.isBuildDone = false;
		ObjectSpawner.FillArray(new WaitCallback(state.BuildVertexLookup));
		while (!state.isBuildDone)
		{
			yield return null;
		}
		OcclusionProcessingStep = 102;
		yield return null;
		if (state.debugDraw && state.deletionBounds != null)
		{
			foreach (Bounds zone in state.deletionBounds)
			{
				DrawWireBox(zone.center, zone.extents, Color.red, 60f);
			}
		}
		OcclusionProcessingStep = 103;
		state.isCancelled = false;
		state.isWorkComplete = false;
		ThreadPool.QueueUserWorkItem(new WaitCallback(state.FindOccludedVertices));
		while (!state.isWorkComplete)
		{
			if (state.isCancelled)
			{
				// A cancelled search removes its job and returns without calling onDone, so the
				// lower mesh keeps its geometry.
				_processQueue.Remove(job);
				yield break;
			}
			yield return null;
		}
		OcclusionProcessingStep = 105;
		if (state.debugDraw)
		{
			for (int p = 0; p < state.sourceVertices.Length; p++)
			{
				Vector3 vertex = state.sourceVertices[p];
				DrawMarker(vertex + new Vector3(2f, 0f, 0f), 0.01f, state.keepVertices[p] ? Color.blue : Color.gray, 60f);
			}
		}
		yield return null;
		_processQueue.Remove(job);
		Profiler.BeginSample("Item Occlusion: Exclude vertices from mesh", this);
		// Runs on the main thread because it builds a Unity Mesh from the keep flags, weights and
		// lookup.
		Mesh result = MeshSetProcessor.ExcludeVertices(state.sourceMesh, state.keepVertices, fold, state.vertexWeights, state.vertexLookup);
		Profiler.EndSample();
		Profiler.BeginSample("Item Occlusion: Finding duplicates", this);
		OcclusionProcessingStep = 106;
		Profiler.EndSample();
		Profiler.BeginSample("Item Occlusion: Callback", this);
		if (onDone != null)
		{
			onDone(result);
		}
		Profiler.EndSample();
	}

	/// <summary>
	/// Draws three crossing lines, each 2 × size long, centred on the point.
	/// </summary>
	private static void DrawMarker(Vector3 center, float size, Color color, float time)
	{
		Debug.DrawLine(new Vector3(0f, -size, 0f) + center, new Vector3(0f, size, 0f) + center, color, time);
		Debug.DrawLine(new Vector3(-size, 0f, 0f) + center, new Vector3(size, 0f, 0f) + center, color, time);
		Debug.DrawLine(new Vector3(0f, 0f, -size) + center, new Vector3(0f, 0f, size) + center, color, time);
	}

	/// <summary>
	/// Draws the 12 edges of an axis-aligned box from its centre and half-extents.
	/// </summary>
	private static void DrawWireBox(Vector3 center, Vector3 extents, Color color, float time)
	{
		Vector3 frontTopLeft = new Vector3(center.x - extents.x, center.y + extents.y, center.z - extents.z);
		Vector3 frontTopRight = new Vector3(center.x + extents.x, center.y + extents.y, center.z - extents.z);
		Vector3 frontBottomLeft = new Vector3(center.x - extents.x, center.y - extents.y, center.z - extents.z);
		Vector3 frontBottomRight = new Vector3(center.x + extents.x, center.y - extents.y, center.z - extents.z);
		Vector3 backTopLeft = new Vector3(center.x - extents.x, center.y + extents.y, center.z + extents.z);
		Vector3 backTopRight = new Vector3(center.x + extents.x, center.y + extents.y, center.z + extents.z);
		Vector3 backBottomLeft = new Vector3(center.x - extents.x, center.y - extents.y, center.z + extents.z);
		Vector3 backBottomRight = new Vector3(center.x + extents.x, center.y - extents.y, center.z + extents.z);
		Debug.DrawLine(frontTopLeft, frontTopRight, color, time);
		Debug.DrawLine(frontTopRight, frontBottomRight, color, time);
		Debug.DrawLine(frontBottomRight, frontBottomLeft, color, time);
		Debug.DrawLine(frontBottomLeft, frontTopLeft, color, time);
		Debug.DrawLine(backTopLeft, backTopRight, color, time);
		Debug.DrawLine(backTopRight, backBottomRight, color, time);
		Debug.DrawLine(backBottomRight, backBottomLeft, color, time);
		Debug.DrawLine(backBottomLeft, backTopLeft, color, time);
		Debug.DrawLine(frontTopLeft, backTopLeft, color, time);
		Debug.DrawLine(frontTopRight, backTopRight, color, time);
		Debug.DrawLine(frontBottomRight, backBottomRight, color, time);
		Debug.DrawLine(frontBottomLeft, backBottomLeft, color, time);
	}

	/// <summary>
	/// Rebuilds the skin from the items currently attached. Costumes are left alone after the
	/// materials are reverted. Tattoo layers are collected again, and the replacement skin found
	/// last while scanning the items wins over DefaultMaterial. SetupSkinMaterials then bakes or
	/// reapplies colours.
	/// </summary>
	internal void RefreshSkinMaterials()
	{
		RevertSkinTone();
		if (_usesCostume)
		{
			return;
		}
		if (MeshRenderer == null)
		{
			Debug.LogError("Refreshing skin: Missing mesh renderer!");
			return;
		}
		if (SkinLayers != null)
		{
			SkinLayers.Clear();
		}
		Material[] materials = DefaultMaterial;
		_avatarSkinReplacementMaterials = null;
		foreach (KeyValuePair<PlayerClothesItem, GameObject> attachedItem in AttachedItems)
		{
			if (attachedItem.Value == null)
			{
				continue;
			}
			GameObject item = attachedItem.Value;
			ClothingItemSettingsBaseInternal settings = (item.GetComponent<ClothingItemSettingsBaseInternal>() != null) ? item.GetComponent<ClothingItemSettingsBaseInternal>() : item.GetComponentInChildren<ClothingItemSettingsBaseInternal>();
			if (settings != null)
			{
				if (settings.ReplacementSkin != null && settings.ReplacementSkin.Length != 0)
				{
					_avatarSkinReplacementMaterials = settings.ReplacementSkin;
					materials = settings.ReplacementSkin;
				}
				if (settings.ExtraSettings != null && settings.ExtraSettings.TattooLayer != null && settings.ExtraSettings.TattooLayer.Enabled)
				{
					SkinLayers[attachedItem.Key] = settings.ExtraSettings.TattooLayer;
				}
			}
		}
		MeshRenderer.materials = materials;
		SetupSkinMaterials();
	}

	/// <summary>
	/// Copies the cached original vertices and every submesh's triangles back into the body's
	/// edited copy. This happens only once a copy exists, so the shared template mesh is never
	/// written.
	/// </summary>
	internal void RestoreSkin()
	{
		if (MeshRenderer == null)
		{
			Debug.LogError("Restoring skin: Missing mesh renderer!");
			return;
		}
		if (_haveReplacedBaseSkin)
		{
			Mesh originalMesh = OriginalMeshDict[new SWTuple<int, ClothingLOD>(Details.Skeleton, LOD)];
			SharedVertexBuffer.Clear();
			originalMesh.GetVertices(SharedVertexBuffer);
			MeshRenderer.sharedMesh.SetVertices(SharedVertexBuffer);
			SharedVertexBuffer.Clear();
			for (int i = 0; i < MeshRenderer.sharedMesh.subMeshCount; i++)
			{
				SharedTriangleBuffer.Clear();
				originalMesh.GetTriangles(SharedTriangleBuffer, i);
				MeshRenderer.sharedMesh.SetTriangles(SharedTriangleBuffer, i);
			}
			SharedTriangleBuffer.Clear();
		}
	}

	/// <summary>
	/// Runs the deletion pass to completion in one call by stepping the enumerator. Its frame waits
	/// become immediate steps.
	/// </summary>
	internal void DeleteSkinNow(GameObject fittedClothes)
	{
		IEnumerator enumerator = DeleteUnwantedGeometry(fittedClothes, MeshRenderer);
		while (enumerator.MoveNext())
		{
		}
	}

	internal IEnumerator DeleteSkinOverTime(GameObject fittedClothes)
	{
		return DeleteUnwantedGeometry(fittedClothes, MeshRenderer);
	}

	/// <summary>
	/// Costume avatars are skipped. Otherwise the body is restored and trimmed again by each active
	/// item, either at once or spread over frames.
	/// </summary>
	internal void DeleteAllSkin(bool immediete = false)
	{
		if (_usesCostume)
		{
			return;
		}
		if (immediete)
		{
			Debug.Log("Deleting & Restoring All Skin");
			RestoreSkin();
			foreach (KeyValuePair<PlayerClothesItem, GameObject> attachedItem in AttachedItems)
			{
				if (attachedItem.Value.activeSelf)
				{
					DeleteSkinNow(attachedItem.Value);
				}
			}
		}
		else
		{
			Debug.Log("Deleting & Restoring All Skin (deferred)");
			StartCoroutine(DeleteAllSkinRoutine(true));
		}
	}

	/// <summary>
	/// The deferred path waits a frame before restoring and between items, stepping each deletion
	/// through as a nested coroutine.
	/// </summary>
	private IEnumerator DeleteAllSkinRoutine(bool restoreFirst = true)
	{
		if (restoreFirst)
		{
			yield return null;
			RestoreSkin();
		}
		yield return null;
		foreach (KeyValuePair<PlayerClothesItem, GameObject> attachedItem in AttachedItems)
		{
			if (attachedItem.Value.activeSelf)
			{
				yield return StartCoroutine(DeleteSkinOverTime(attachedItem.Value));
			}
			yield return null;
		}
	}

	/// <summary>
	/// Removes body triangles hidden by one clothing object. Each qualifying settings component
	/// adds its baked per-vertex flags for this LOD. Deletion and keep zones then mark or clear
	/// vertices by position. Triangles with all three corners flagged are dropped, and vertices
	/// flagged as partial are pushed inward along their normals. Example: corners flagged true,
	/// true, false are kept, while all true are removed.
	/// </summary>
	private IEnumerator DeleteUnwantedGeometry(GameObject target, SkinnedMeshRenderer mm)
	{
		bool[] occludedVertices = null;
		Mesh targetMesh = mm.sharedMesh;
		int debugPasses = 0;
		bool[] partialVerts = null;
		string reason = "No CIIS";
		ClothingItemSettingsBaseInternal[] componentsInChildren = target.GetComponentsInChildren<ClothingItemSettingsBaseInternal>();
		foreach (ClothingItemSettingsBaseInternal cs in componentsInChildren)
		{
			// Components are used only when they are skinned, not marked SkipDeletion, not set to
			// ignore fitting, and not bone-attached.
			if (!cs.SkipDeletion && (cs.ExtraSettings == null || cs.ExtraSettings.Fitting == null || cs.ExtraSettings.Fitting.SkinMode != ClothingFittingMode.Ignore) && cs.Skinned && (cs.InternalSettings == null || cs.InternalSettings.DoNotEditBonePath == ""))
			{
				bool pushOnlyDelete = false;
				// Push-only items never delete. Their flags go to the partial set, so the covered
				// skin is sunk rather than removed.
				if (cs.ExtraSettings != null && cs.ExtraSettings.Fitting != null && cs.ExtraSettings.Fitting.SkinMode == ClothingFittingMode.PushOnly)
				{
					pushOnlyDelete = true;
				}
				bool[] temporaryOccludedVerticesData = cs.ClothingItemInternalSettings.FindOrCreate(LOD, cs).OccludedVerticesData;
				if (temporaryOccludedVerticesData == null || temporaryOccludedVerticesData.Length == 0)
				{
					Debug.LogError("Baked vertex data for " + cs.name + " is missing for LOD " + LOD);
					continue;
				}
				if (occludedVertices == null)
				{
					occludedVertices = new bool[temporaryOccludedVerticesData.Length];
				}
				// Flags baked for a different vertex count are skipped, because each index must
				// refer to the same vertex of the body.
				if (occludedVertices.Length != temporaryOccludedVerticesData.Length)
				{
					Debug.Log("Unable to delete unwanted geometry, vertex count on " + cs.name + " is wrong for LOD " + LOD);
					continue;
				}
				bool[] array = cs.ClothingItemInternalSettings.FindOrCreate(LOD, cs).PartialVerticesData;
				if (array != null && array.Length != 0)
				{
					if (partialVerts == null)
					{
						partialVerts = new bool[array.Length];
					}
					if (partialVerts.Length != array.Length)
					{
						Debug.Log("Unable to delete unwanted geometry, partial vertex count on " + cs.name + " is wrong for LOD " + LOD);
						continue;
					}
					for (int num2 = 0; num2 < partialVerts.Length; num2++)
					{
						partialVerts[num2] |= array[num2];
					}
				}
				if (!pushOnlyDelete)
				{
					for (int i = 0; i < occludedVertices.Length; i++)
					{
						occludedVertices[i] |= temporaryOccludedVerticesData[i];
					}
				}
				else if (partialVerts != null)
				{
					for (int j = 0; j < occludedVertices.Length; j++)
					{
						partialVerts[j] |= temporaryOccludedVerticesData[j];
					}
				}
				List<Vector3> sharedVertexBuffer = SharedVertexBuffer;
				sharedVertexBuffer.Clear();
				targetMesh.GetVertices(sharedVertexBuffer);
				// Zones are tested against the body mesh's own vertex positions, so they are in
				// the mesh's local space.
				if (cs.DeletionZones != null)
				{
					Bounds[] deletionZones = cs.DeletionZones;
					foreach (Bounds bounds in deletionZones)
					{
						for (int k = 0; k < sharedVertexBuffer.Count; k++)
						{
							if (bounds.Contains(sharedVertexBuffer[k]))
							{
								if (!pushOnlyDelete && occludedVertices.Length > k)
								{
									occludedVertices[k] = true;
								}
								if (partialVerts != null && partialVerts.Length > k)
								{
									partialVerts[k] = true;
								}
							}
						}
					}
				}
				if (cs.KeepZones != null && !pushOnlyDelete)
				{
					Bounds[] keepZones = cs.KeepZones;
					foreach (Bounds bounds2 in keepZones)
					{
						for (int l = 0; l < sharedVertexBuffer.Count; l++)
						{
							if (occludedVertices.Length > l && bounds2.Contains(sharedVertexBuffer[l]))
							{
								occludedVertices[l] = false;
							}
						}
					}
				}
				sharedVertexBuffer.Clear();
				debugPasses++;
				yield return null;
			}
		}
		// No qualifying component means no change to the body.
		if (debugPasses == 0)
		{
			yield break;
		}
		if (occludedVertices == null || occludedVertices.Length == 0)
		{
			Debug.LogWarning("Warning: No Clothing Item Settings - or missing VertData for LOD " + LOD);
		}
		else if (occludedVertices.Length != mm.sharedMesh.vertexCount)
		{
			Debug.LogError("Warning: Didn't match vertex count in clothing item settings unwanted geometry reduction. Built against " + occludedVertices.Length + ", runtime has " + mm.sharedMesh.vertexCount + " when looking at " + mm.name + " (" + mm.sharedMesh.name + ", Slots: " + reason + ") for " + target.name + " at " + LOD, target);
			Debug.LogError("Main Body is on " + mm.name, mm);
		}
		else
		{
			if (occludedVertices.All((bool a) => a))
			{
				Debug.LogWarning("Warning: All vertices on this clothing item are " + occludedVertices[0] + " examining " + target.name);
			}
			List<List<int>> list = new List<List<int>>();
			int subMeshCount = targetMesh.subMeshCount;
			for (int num3 = 0; num3 < subMeshCount; num3++)
			{
				List<int> list2;
				// A single submesh uses the shared buffer and waits until no other pass holds it.
				// It is released once the triangles are set, and no yield happens in between.
				if (subMeshCount == 1)
				{
					while (_triangleBufferInUse)
					{
						yield return null;
					}
					_triangleBufferInUse = true;
					SharedTriangleBuffer.Clear();
					list2 = SharedTriangleBuffer;
				}
				else
				{
					list2 = new List<int>(5000);
				}
				List<int> list3 = SharedTriangleBuffer2;
				SharedTriangleBuffer2.Clear();
				targetMesh.GetTriangles(list3, num3);
				for (int n = 0; n < list3.Count; n += 3)
				{
					int index = list3[n];
					int index2 = list3[n + 1];
					int index3 = list3[n + 2];
					if (!occludedVertices[index] || !occludedVertices[index2] || !occludedVertices[index3])
					{
						list2.Add(index);
						list2.Add(index2);
						list2.Add(index3);
					}
				}
				SharedTriangleBuffer2.Clear();
				list.Add(list2);
			}
			Mesh mesh;
			// The first pass per skeleton copies the mesh. Later passes modify that copy, which
			// RestoreSkin can reset.
			if (!_haveReplacedBaseSkin)
			{
				mesh = Instantiate(targetMesh);
				_haveReplacedBaseSkin = true;
			}
			else
			{
				mesh = targetMesh;
			}
			if (partialVerts != null && partialVerts.Length != 0)
			{
				List<Vector3> sharedVertexBuffer2 = SharedVertexBuffer;
				sharedVertexBuffer2.Clear();
				mesh.GetVertices(sharedVertexBuffer2);
				List<Vector3> sharedVertexBuffer3 = SharedVertexBuffer2;
				sharedVertexBuffer3.Clear();
				mesh.GetNormals(sharedVertexBuffer3);
				for (int num4 = 0; num4 < partialVerts.Length; num4++)
				{
					if (partialVerts[num4])
					{
						// Partial vertices move 0.008 units against their normal, so skin just
						// under clothing is sunk rather than removed.
						sharedVertexBuffer2[num4] -= sharedVertexBuffer3[num4] * 0.008f;
					}
				}
				mesh.SetVertices(sharedVertexBuffer2);
				sharedVertexBuffer2.Clear();
				sharedVertexBuffer3.Clear();
			}
			mesh.subMeshCount = subMeshCount;
			for (int num5 = 0; num5 < subMeshCount; num5++)
			{
				mesh.SetTriangles(list[num5], num5);
			}
			mesh.RecalculateBounds();
			mm.sharedMesh = mesh;
			mm.localBounds = GenerateExpandedBounds(mesh);
			if (subMeshCount == 1)
			{
				SharedTriangleBuffer.Clear();
				_triangleBufferInUse = false;
			}
		}
	}

	/// <summary>
	/// Merges every skinned renderer under target into one renderer on target. Bones are combined
	/// into one list that keeps the first bind pose seen, warning when a later one differs. Bone
	/// weights are re-indexed into that list, each source submesh becomes a submesh of the combined
	/// mesh, and the source objects are destroyed.
	/// </summary>
	private void OptimiseSkinnedRenderer(GameObject target)
	{
		SkinnedMeshRenderer[] componentsInChildren = target.GetComponentsInChildren<SkinnedMeshRenderer>();
		List<Transform> list = new List<Transform>();
		List<BoneWeight> list2 = new List<BoneWeight>();
		List<CombineInstance> list3 = new List<CombineInstance>();
		List<Matrix4x4> list4 = new List<Matrix4x4>();
		List<Material> list5 = new List<Material>();
		int num = 0;
		int[] array = null;
		SkinnedMeshRenderer[] array2 = componentsInChildren;
		foreach (SkinnedMeshRenderer skinnedMeshRenderer in array2)
		{
			num += skinnedMeshRenderer.sharedMesh.subMeshCount;
		}
		array = new int[num];
		int num2 = 0;
		int num3 = 0;
		SkinnedMeshRenderer[] array3 = componentsInChildren;
		foreach (SkinnedMeshRenderer skinnedMeshRenderer2 in array3)
		{
			for (int j = 0; j < skinnedMeshRenderer2.sharedMesh.subMeshCount; j++)
			{
				BoneWeight[] boneWeights = skinnedMeshRenderer2.sharedMesh.boneWeights;
				Transform[] bones = skinnedMeshRenderer2.bones;
				Matrix4x4[] bindposes = skinnedMeshRenderer2.sharedMesh.bindposes;
				for (int k = 0; k < bones.Length; k++)
				{
					Transform transform = bones[k];
					if (!list.All((Transform x) => transform != x))
					{
						int num4 = list.FindIndex((Transform x) => transform == x);
						if (bindposes[k] != list4[num4])
						{
							Debug.LogWarning("WARNING: Bind Pose does not match for bone " + transform.name);
						}
						num3++;
						continue;
					}
					list.Add(transform);
					list4.Add(bindposes[k]);
				}
				BoneWeight[] array4 = boneWeights;
				for (int l = 0; l < array4.Length; l++)
				{
					BoneWeight item = array4[l];
					Transform transform2 = skinnedMeshRenderer2.bones[item.boneIndex0];
					Transform transform3 = skinnedMeshRenderer2.bones[item.boneIndex1];
					Transform transform4 = skinnedMeshRenderer2.bones[item.boneIndex2];
					Transform transform5 = skinnedMeshRenderer2.bones[item.boneIndex3];
					item.boneIndex0 = list.FindIndex((Transform x) => transform2 == x);
					// Index 0 is always re-indexed. Indices 1 to 3 are re-indexed only when both
					// the index and its weight are positive, otherwise they are kept unchanged.
					if (item.boneIndex1 > 0 && item.weight1 > 0f)
					{
						item.boneIndex1 = list.FindIndex((Transform x) => transform3 == x);
					}
					if (item.boneIndex2 > 0 && item.weight2 > 0f)
					{
						item.boneIndex2 = list.FindIndex((Transform x) => transform4 == x);
					}
					if (item.boneIndex3 > 0 && item.weight3 > 0f)
					{
						item.boneIndex3 = list.FindIndex((Transform x) => transform5 == x);
					}
					list2.Add(item);
				}
				Material item2 = skinnedMeshRenderer2.sharedMaterials[j];
				list5.Add(item2);
				CombineInstance item3 = default(CombineInstance);
				item3.mesh = skinnedMeshRenderer2.sharedMesh;
				item3.subMeshIndex = j;
				array[num2] = item3.mesh.vertexCount;
				item3.transform = skinnedMeshRenderer2.transform.localToWorldMatrix;
				list3.Add(item3);
				num2++;
			}
			UnityEngine.Object.Destroy(skinnedMeshRenderer2.gameObject);
		}
		// A renderer on target itself stops the merge after the source objects have already been
		// scheduled for destruction.
		if (target.GetComponent<SkinnedMeshRenderer>() != null)
		{
			Debug.LogError(target.name + " already has a SkinnedMeshRenderer??? - Aborting Optimization");
			return;
		}
		SkinnedMeshRenderer skinnedMeshRenderer3 = target.AddComponent<SkinnedMeshRenderer>();
		Mesh mesh = new Mesh();
		mesh.CombineMeshes(list3.ToArray(), false, false);
		mesh.RecalculateBounds();
		skinnedMeshRenderer3.sharedMesh = mesh;
		skinnedMeshRenderer3.updateWhenOffscreen = false;
		skinnedMeshRenderer3.bones = list.ToArray();
		skinnedMeshRenderer3.sharedMesh.boneWeights = list2.ToArray();
		skinnedMeshRenderer3.sharedMesh.bindposes = list4.ToArray();
		skinnedMeshRenderer3.sharedMesh.RecalculateBounds();
		skinnedMeshRenderer3.sharedMaterials = list5.ToArray();
		skinnedMeshRenderer3.useLightProbes = true;
		Animation componentSafe = ComponentFinder.GetComponentSafe(skinnedMeshRenderer3);
		if (componentSafe != null)
		{
			componentSafe.localBounds = new Bounds(skinnedMeshRenderer3.sharedMesh.bounds.center, skinnedMeshRenderer3.sharedMesh.bounds.size * 3f);
		}
	}

	private void Awake()
	{
		if (PlatformChecks.UsesReducedPerformancePreset())
		{
			_lod = ClothingLOD.Medium;
		}
	}

	/// <summary>
	/// Holds the weight of one facial blend shape. A new target is taken only when it is within 20
	/// of the previous target. Example: 30 then 45 moves the value to 45, a jump to 80 keeps it at
	/// 45 while remembering 80, and a following 85 then moves it to 85.
	/// </summary>
	private class FacialBlendState
	{
		private float _value;

		private float _lastTarget;

		private float _smoothedValue;

		public FacialBlendState(float value)
		{
			_value = value;
			_lastTarget = value;
		}

		public float GetCurrentValue()
		{
			return _value;
		}

		public void SetTarget(float value)
		{
			if (Math.Abs(value - _lastTarget) < 20f)
			{
				_value = value;
			}
			_lastTarget = value;
		}

		/// <summary>
		/// Returns the current value unchanged and records it.
		/// </summary>
		public float GetSmoothedValue()
		{
			_smoothedValue = GetCurrentValue();
			return _smoothedValue;
		}
	}

	/// <summary>
	/// Result of a manual attach. Texture is the composited texture, or the source when no colours
	/// applied. SourceTexture is the texture before colouring. MainMaterial is the attached
	/// renderer's instanced material, or null.
	/// </summary>
	public class AttachObjectResult
	{
		public GameObject GameObject;

		public Texture Texture;

		public Texture2D SourceTexture;

		public Material MainMaterial;

		public AttachObjectResult(GameObject gameObject, Texture texture, Texture2D sourceTexture, Material mainMaterial)
		{
			GameObject = gameObject;
			Texture = texture;
			SourceTexture = sourceTexture;
			MainMaterial = mainMaterial;
		}
	}

	private sealed partial class OcclusionItemState
	{
		/// <summary>
		/// Vertices of the lower mesh being tested. The keep, weight and lookup arrays are indexed
		/// in the same order.
		/// </summary>
		public Vector3[] sourceVertices;

		/// <summary>
		/// One entry per lower-mesh vertex, starting at -1, filled by BuildVertexLookup and passed
		/// to ExcludeVertices.
		/// </summary>
		public int[] vertexLookup;

		/// <summary>
		/// Set by the build step. The coroutine polls it each frame before starting the search.
		/// </summary>
		public bool isBuildDone;

		public int processedCount;

		public Mesh sourceMesh;

		/// <summary>
		/// Checked by the coroutine while waiting. When set, the job is dropped and no result is
		/// produced.
		/// </summary>
		public bool isCancelled;

		/// <summary>
		/// Starts all false. The search sets a vertex to true to keep it, and ExcludeVertices drops
		/// vertices left false.
		/// </summary>
		public bool[] keepVertices;

		public float[] vertexWeights;

		public Bounds[] deletionBounds;

		public bool debugDraw;

		/// <summary>
		/// The upper mesh's bounds enlarged by 0.1 per axis. It limits which lower vertices are
		/// searched.
		/// </summary>
		public Bounds searchBounds;

		public int duplicateCount;

		public Vector3[] sourceNormals;

		public AvatarLoaderBaseInternal owner;

		public APAObjectDictionary octTree;

		public int hitCount;

		public int[] targetTriangles;

		public Vector3[] targetVertices;

		public Vector3[] targetNormals;

		/// <summary>
		/// Set when FindOccludedVertices finishes on its worker thread. The coroutine polls it once
		/// per frame.
		/// </summary>
		public bool isWorkComplete;
	}

	/// <summary>
	/// A value type, so removing it from the queue matches on both owner and jobId. The increasing
	/// id keeps separate jobs from one avatar distinct.
	/// </summary>
	internal struct OcclusionJob
	{
		public AvatarLoaderBaseInternal owner;

		public int jobId;
	}
}
