/*
 * Places an avatar-based statue NPC. Start adds an avatar loader and loads by outfit, by template,
 * or by user ID. When the loader reports a skeleton, UpdateSkeletonTexture applies the custom
 * clip, scale, shader swap, layer and override material. LateUpdate hides the skeleton beyond
 * CullDistance from the camera and shows it again within range. It also turns the head toward the
 * local player when LookAtPlayer is on. Listeners on OnLoad are told when loading completes.
 */
using System;
using System.Linq;
using App;
using UnityEngine;
using Random = UnityEngine.Random;

[System.Serializable]
[AddComponentMenu("")]
public class StatueBaseInternal : MonoBehaviour
{
    [Header("Basic Properties")]
    public StatueGender Gender;

    public string Name;

    [HideInInspector]
    public int BaseUserID = 3;

    [HideInInspector]
    public int BaseTemplateID;

    public int PlayerOutfitID;

    [Header("Rendering Settings")]
    public float Scale = 1f;
    public float CullDistance = 50f;
    public Material Material;
    public int SkipMaterialChangeID;
    public bool DisableShadows;
    public bool DoNotCull;

    [Header("Custom Animation")]
    public AnimationClip Animation;

    public bool RandomAnimationPosition;

    [HideInInspector]
    public bool LookAtPlayer;

    [HideInInspector]
    public bool FreezeAnimAtEnd;

    [HideInInspector]
    public bool SetLayerToThis;

    [HideInInspector]
    public bool WaitToOptimise;

    /// <summary>
    /// Starts true, so the first culling pass can hide a statue that loads out of range.
    /// </summary>
    protected bool CurrentlyVisible = true;

    private Transform _headBone;

    private Quaternion _lastAnimRot;

    private AvatarLoaderBaseInternal _appearance;

    private AvatarAnimatorBaseInternal animClipPlayer;

    private GameObject playerHead;

    protected float LastActiveTime;

    /// <summary>
    /// The setter marks the level as explicitly chosen. Start passes it to the loader only in that
    /// case, so it must be assigned before Start runs.
    /// </summary>
    internal ClothingLOD LodLevel
    {
        get
        {
            return _lodLevel;
        }
        set
        {
            _lodLevel = value;
            _lodSet = true;
        }
    }

    private ClothingLOD _lodLevel;

    private bool _lodSet = false;

    internal AvatarLoaderBaseInternal Avatar
    {
        get { return _appearance; }
    }

    public void Start()
    {
        switch (Gender)
        {
            case StatueGender.Male:

                BaseUserID = 3;
                break;

            case StatueGender.Female:

                BaseUserID = 121;
                break;

            case StatueGender.UseAvatarID:

                break;
        }

        // A new loader component is added on every Start; the statue owns it through _appearance.
        _appearance = gameObject.AddComponent<AvatarLoaderBaseInternal>();

        if (_lodSet)
        {
            _appearance.LOD = LodLevel;
        }

        _appearance.NPC = true;

        if (SetLayerToThis)
            _appearance.ForceLayer = gameObject.layer;

        // Subscribed before loading begins, so the skeleton from the loader's OnLoad gets the
        // clip, scale and material straight away.
        _appearance.OnLoad += OnLoadTemporarySkeleton;

        // WaitToOptimise false asks the loader to load immediately; true passes false for that
        // argument.
        bool immediate = !WaitToOptimise;

        // Outfit takes priority over template, and template over user ID; each branch returns
        // after starting its load.
        if (PlayerOutfitID > 0)
        {
            _appearance.LoadPlayerOutfit(PlayerOutfitID, OnLoadComplete, immediate, true);
            return;
        }

        if (BaseTemplateID > 0)
        {
            _appearance.LoadTemplate(BaseTemplateID, OnLoadComplete, immediate);
            return;
        }

        _appearance.LoadAvatar((uint)BaseUserID, OnLoadComplete, immediate);
    }

    public void LateUpdate()
    {
        if (!DoNotCull)
        {
            // Visible only when a camera exists and is within CullDistance of the statue, as
            // judged by InRange.
            bool shouldBeVisible = CameraManager.HaveCamera && CameraManager.CameraPosition.InRange(transform.position, CullDistance);

            // Only state changes act here. Until the skeleton exists and Loaded is true,
            // CurrentlyVisible is left unchanged, so the check repeats each frame.
            if (CurrentlyVisible == false && shouldBeVisible == true)
            {
                if (_appearance != null)
                {
                    if (_appearance.Skeleton != null && _appearance.Loaded == true)
                    {
                        CurrentlyVisible = true;

                        _appearance.Skeleton.SetActive(true);

                        // The custom clip is started again each time the skeleton is reshown,
                        // adding the clip player if the skeleton lacks one.
                        if (Animation != null)
                        {
                            AvatarAnimatorBaseInternal clipPlayer = _appearance.Skeleton.GetComponent<AvatarAnimatorBaseInternal>();
                            if (clipPlayer == null)
                            {
                                clipPlayer = _appearance.Skeleton.AddComponent<AvatarAnimatorBaseInternal>();
                            }

                            clipPlayer.Animator = _appearance.Skeleton.GetComponent<Animator>();

                            float length = clipPlayer.PlayAnimation(Animation);
                        }
                    }
                }
            }
            else if (CurrentlyVisible == true && shouldBeVisible == false)
            {
                if (_appearance != null)
                {
                    if (_appearance.Skeleton != null && _appearance.Loaded == true)
                    {
                        _appearance.Skeleton.SetActive(false);
                        CurrentlyVisible = false;
                    }

                }
            }
        }

        // Runs in LateUpdate, after animation, so the head rotation overrides the animated pose
        // for this frame.
        if (LookAtPlayer)
        {
            if (animClipPlayer == null)
                animClipPlayer = GetComponentInChildren<AvatarAnimatorBaseInternal>();

            // With no clip player in the children, the look-at feature switches itself off for
            // good and LateUpdate stops here.
            if (animClipPlayer == null)
            {
                LookAtPlayer = false;
                return;
            }

            _headBone = animClipPlayer.Animator.GetBoneTransform(HumanBodyBones.Head);
            _lastAnimRot = _headBone.localRotation;
            _headBone.LookAt(WorldManager.GetLocalEntityPlayer().HeadPosition);
        }
    }

    private Action _onLoad;
    /// <summary>
    /// Called when this NPC has fully loaded
    /// </summary>
    public event Action OnLoad
    {
        add { _onLoad += value; }
        remove { _onLoad -= value; }
    }
    
    /// <summary>
    /// Passed as the completion callback to every load call in Start, and forwards completion to
    /// OnLoad listeners.
    /// </summary>
    private void OnLoadComplete()
    {
        if (_onLoad != null)
        {
            _onLoad();
        }
    }

    /// <summary>
    /// Edit-mode placeholder: a grey 0.5 x 2 x 0.5 body box centred 1 unit up, and a 0.25 head cube
    /// at 1.75 units, 0.35 forward.
    /// </summary>
    public void OnDrawGizmos()
    {
        if (Application.isPlaying)
            return;

        Gizmos.color = Color.gray;
        Gizmos.DrawCube(transform.position + new Vector3(0f, 1f, 0f), new Vector3(0.5f, 2f, 0.5f));
        Gizmos.DrawCube(transform.position + new Vector3(0f, 1.75f, 0f) + transform.forward * 0.35f, new Vector3(0.25f, 0.25f, 0.25f));
        Gizmos.color = Color.white;
    }

    /// <summary>
    /// Replaces every material slot on the given object's renderers with Material and applies the
    /// shadow setting; it does nothing when no override material is set.
    /// </summary>
    private void AppearanceOnOnAttachmentLoad(GameObject go)
    {
        if (Material == null)
            return;

        var skinRenders = go.GetComponentsInChildren<SkinnedMeshRenderer>();
        var meshRenders = go.GetComponentsInChildren<MeshRenderer>();

        foreach (var s in skinRenders)
        {
            s.castShadows = !DisableShadows;
            s.receiveShadows = !DisableShadows;
            s.sharedMaterials = ObjectSpawner.FillArray(new Material[s.sharedMaterials.Length], Material);
        }

        foreach (var s in meshRenders)
        {
            s.castShadows = !DisableShadows;
            s.receiveShadows = !DisableShadows;
            s.sharedMaterials = ObjectSpawner.FillArray(new Material[s.sharedMaterials.Length], Material);
        }
    }

    private void OnLoadTemporarySkeleton()
    {
        UpdateSkeletonTexture();
    }

    private void OnLoadingComplete()
    {
        UpdateSkeletonTexture();
    }

    /// <summary>
    /// Runs each time the loader reports a skeleton. The clip and scale are applied first; layer,
    /// shadows and materials are applied only when an override Material is set.
    /// </summary>
    private void UpdateSkeletonTexture()
    {
        if (Animation != null)
        {
            AvatarAnimatorBaseInternal clipPlayer = _appearance.Skeleton.GetComponent<AvatarAnimatorBaseInternal>();
            if (clipPlayer == null)
            {
                clipPlayer = _appearance.Skeleton.AddComponent<AvatarAnimatorBaseInternal>();
            }

            clipPlayer.Animator = _appearance.Skeleton.GetComponent<Animator>();

            float length = clipPlayer.PlayAnimation(Animation);
        }

        _appearance.Skeleton.transform.localScale = new Vector3(Scale, Scale, Scale);

        // Triggers when Scale or any axis of this transform's scale exceeds 1.5, e.g. a statue
        // scaled 2 on y alone. It switches matching skin shaders to a unified skin shader found by
        // name.
        if (Scale > 1.5f || transform.localScale.x > 1.5f || transform.localScale.y > 1.5f || transform.localScale.z > 1.5f)
        { 
            foreach (var material in _appearance.SkinMaterials)
            {
                if (material.shader.name.Contains("Tessellate") || material.shader.name.Contains("Modern"))
                {
                    if (material.shader.name.Contains("ValviVik"))
                    {
                        material.shader = Shader.Find("ValviVik/Skin/Unified Clothing and Skin");
                    }
                }
            }
        }

        // Without an override material, the layer and shadow settings below are also skipped.
        if (Material == null)
            return;

        if (SetLayerToThis)
            _appearance.Skeleton.SetLayerRecursively(gameObject.layer);

        var skinRenders = _appearance.Skeleton.GetComponentsInChildren<SkinnedMeshRenderer>();
        var meshRenders = _appearance.Skeleton.GetComponentsInChildren<MeshRenderer>();

        foreach (var s in skinRenders)
        {
            // Renderers whose names contain "ID" followed by this value keep their own materials;
            // e.g. 42 skips a renderer named "Hat_ID42".
            if (SkipMaterialChangeID > 0)
            {
                if (s.name.Contains("ID" + SkipMaterialChangeID))
                    continue;
            }

            s.castShadows = !DisableShadows;
            s.receiveShadows = !DisableShadows;
            // Builds a new material array with the same slot count as the renderer and fills it
            // through FillArray with Material.
            s.sharedMaterials = ObjectSpawner.FillArray(new Material[s.sharedMaterials.Length], Material);
        }

        foreach (var s in meshRenders)
        {
            if (SkipMaterialChangeID > 0)
            {
                if (s.name.Contains("ID" + SkipMaterialChangeID))
                    continue;
            }

            s.castShadows = !DisableShadows;
            s.receiveShadows = !DisableShadows;
            s.sharedMaterials = ObjectSpawner.FillArray(new Material[s.sharedMaterials.Length], Material);
        }
    }
}
