/*
 * Drives one avatar in the world: it ties together a loader for appearance, a movement controller,
 * an animator wrapper and facial helpers, and keeps lock, attach, hide and clickable state. Start
 * resolves the ID, initialises the controller, finds or adds the loader, subscribes OnLoadFinish
 * and starts the load. When the load completes, OnLoadFinish raises a static event, sets up the
 * click collider, binds the animator and gathers the facial helpers. LateUpdate then handles
 * falling out of the world, following an attach point and a five-second facial timeout.
 * CreateAvatar builds a remote avatar object from a network AvatarUpdate and registers it in the
 * world manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[AddComponentMenu("")]
public class AvatarComponentBaseInternal : MonoBehaviour
{
    /// <summary>
    /// Raised from OnLoadFinish when the avatar whose ID equals the session's has loaded; it is
    /// static, so subscribers hear every instance.
    /// </summary>
    public static event System.Action OnSelfLoadFinish;
    /// <summary>
    /// Raised from OnLoadFinish for any other avatar, carrying its AvatarID; it is not raised on
    /// the self path.
    /// </summary>
    public static event System.Action<uint> OnOtherLoadFinish;

    //relative sub avatar skeleton controlers
    public AvatarAnimatorBaseInternal Animator;
    /// <summary>
    /// Start and Detach dereference this without a null check, so it must be set before Start runs,
    /// as CreateAvatar does.
    /// </summary>
    public AvatarControllerBaseInternal Controller;

    /// <summary>
    /// Set by AttachTo and cleared by Detach; while it is true, LateUpdate and ProcessUpdate copy
    /// the attach point's pose onto the root.
    /// </summary>
    public bool IsAttached;

    /// <summary>
    /// The transform this object will be attached to if it'll be attached.
    /// </summary>
    protected Transform AttachPoint;

    /// <summary>
    /// If this is locked to a particular object.
    /// </summary>
    protected Transform LockObject;
    
    /// <summary>
    /// The name this player has chosen for this instance.
    /// </summary>
    public string Username;
    /// <summary>
    /// The title of this user (like rank).
    /// </summary>
    public string Title;

    /// <summary>
    /// True if this object is the player themselves rather than any instance.
    /// </summary>
    public bool Player;

    /// <summary>
    /// The AvatarID client-side of this object.
    /// </summary>
    public uint AvatarID;

    /// <summary>
    /// For touching.
    /// </summary>
    public CapsuleCollider PrimaryCollider;

    /// <summary>
    /// Layer indices; CreateAvatar puts the whole hierarchy on one of them depending on Player.
    /// </summary>
    public const int LayerAvatar = 10;
    public const int LayerPlayer = 9;

    /// <summary>
    /// Culling masks built from the layer indices: 1&lt;&lt;10 | 1&lt;&lt;9 = 1024 | 512 = 1536;
    /// the player-only mask is 512 and the other-avatar mask is 1024.
    /// </summary>
    public const int CameraAvatarLayer = (1 << LayerAvatar) | (1 << LayerPlayer);
    public const int CameraPlayerAvatarLayer = (1 << LayerPlayer);
    public const int CameraOtherAvatarLayer = (1 << LayerAvatar);

    /// <summary>
    /// For recieveing when touched.
    /// </summary>
    private ClickableBaseInternal _clickable;

    /// <summary>
    /// Tells us which bits of clothing we'll load.
    /// </summary>
    private AvatarLoaderBaseInternal _appearance;

    /// <summary>
    /// Found under the object in OnLoadFinish; lip sync may also be created by CreateLipSync.
    /// SetAutoFacial toggles whichever of these exist.
    /// </summary>
    private QuickEyeDart _eyeDart;
    private QuickBlink _blink;
    private QuickLipSync _lipSync;

    /// <summary>
    /// The head bone, found lazily by HeadPosition and kept once found.
    /// </summary>
    private Transform _headPositionCache;

    /// <summary>
    /// Compared with realtimeSinceStartup in LateUpdate; while it is zero, the five-second facial
    /// timeout is skipped.
    /// </summary>
    private float _lastFacialUpdateTime;

    /// <summary>
    /// Stored so it can be reapplied when the facial helpers appear in OnLoadFinish; it also seeds
    /// lip sync's IsOn when there is no eye dart.
    /// </summary>
    private bool _isAutoFacial = true;
    private Quaternion? _lastHeadRotation;
    /// <summary>
    /// The requested clickability, kept apart from whether a clickable exists; HideAvatar and
    /// ShowAvatar only touch the clickable while this is true.
    /// </summary>
    private bool _isClickable = true;

    /// <summary>
    /// Renderers disabled by HideAvatar. The list is filled only while empty and cleared by
    /// ShowAvatar, so a second hide before a show reuses the same list.
    /// </summary>
    private readonly List<Renderer> _savedRenderers = new List<Renderer>();
    private int _lastHeadRotationSkipFrames = 2;  // every third frame

    /// <summary>
    /// True for every instance while player search is enabled, otherwise only when the ID matches
    /// the session's; PlayerId uses it to choose which ID to report.
    /// </summary>
    public bool IsMine
    {
        get
        {
            return App.WorldManager.allowPlayerSearch || AvatarID == Session.AvatarID;
        }
    }

    /// <summary>
    /// Mirrors the controller's hidden flag, which HideAvatar and ShowAvatar set; false when there
    /// is no controller.
    /// </summary>
    public bool IsHided
    {
        get
        {
            if (Controller == null)
                return false;
            return Controller.IsHided;
        }
    }

    public bool IsClickable
    {
        get { return _clickable != null && _isClickable; }
        // Stores the request, then enables or disables an existing clickable. When none exists,
        // setting true runs InitialisePlayer, which adds one only for other avatars or when
        // self-clicking is allowed.
        set
        {
            _isClickable = value;
            if (_clickable != null)
            {
                _clickable.enabled = value;
            }
            else
            {
                if (value) { InitialisePlayer(); }
            }
        }
    }

    public bool Locked
    {
        get { return LockObject != null; }
    }

    public int Skeleton
    {
        // Before the loader has details, this logs a warning and falls back to Male.
        get
        {
            if (Appearance != null && Appearance.Details != null)
            {
                return (Int32)Appearance.Details.Skeleton;
            }
            Debug.LogWarning("Returning Skeleton before it has been assigned.");
            return (Int32)SkeletonType.Male;
        }
    }

    public Gender Gender
    {
        // Any skeleton other than Male maps to Female; before load it warns and returns Male.
        get
        {
            if (Appearance != null && Appearance.Details != null)
            {
                if(Appearance.Details.Skeleton == SkeletonType.Male)
                    return Gender.Male;
                return Gender.Female;
            }
            Debug.LogWarning("Returning Gender before it has been assigned.");
            return Gender.Male;
        }
    }

    /// <summary>
    /// The appearance component this object is using.  (May not be assigned until just after start.)
    /// </summary>
    public AvatarLoaderBaseInternal Appearance
    {
        get { return _appearance; }
    }

    /// <summary>
    /// The order matters. The ID is resolved first (zero becomes the NPC constant) because
    /// Controller.Initialise is told whether this is the local avatar. The loader is found or added
    /// and OnLoadFinish is subscribed before LoadAvatar runs, so the callback is in place when
    /// loading completes. Any renderer on this object itself is disabled.
    /// </summary>
    public void Start()
    {
        if (AvatarID == 0)
        {
            AvatarID = Constants.NpcAvatarId;
        }
        if (App.WorldManager.allowPlayerSearch)
        {
            App.WorldManager.avatarComponents[Session.AvatarID] = this;
        }

        Controller.Initialise(AvatarID == Session.AvatarID || App.WorldManager.allowPlayerSearch, this);


        _appearance = gameObject.GetComponent<AvatarLoaderBaseInternal>() ?? gameObject.GetComponentInChildren<AvatarLoaderBaseInternal>();

        if (_appearance == null)
        {
            _appearance = gameObject.AddComponent<AvatarLoaderBaseInternal>();
        }

        var renderer = GetComponent<Renderer>();
        if(renderer != null)
        {
            renderer.enabled = false;
        }

        _appearance.OnLoad += new Action(OnLoadFinish);
        _appearance.LoadAvatar(AvatarID, null, true);
    }

    public Vector3 HeadPosition
    {
        // Uses the humanoid Animator's head bone and caches it. Otherwise it returns two units
        // above the transform: a transform at (1,0,3) gives (1,2,3). For a non-human rig the
        // lookup is retried on every call.
        get
        {
            if (_headPositionCache == null)
            {
                if (Animator != null)
                {
                    if (Animator.Animator != null)
                    {
                        if (Animator.Animator.isHuman)
                        {
                            _headPositionCache = Animator.Animator.GetBoneTransform(
                                HumanBodyBones.Head
                                );
                        }
                    }
                }
            }
            if (_headPositionCache != null)
                return _headPositionCache.position;

            return transform.position + new Vector3(0, 2f, 0);
        }
    }

    public void ClearLock()
    {
        LockObject = null;
    }

    /// <summary>
    /// Dereferences LockObject, so Locked must be true before calling.
    /// </summary>
    public string GetLockName()
    {
        return LockObject.name;
    }

    public Transform GetLockObject()
    {
        return LockObject;
    }

    /// <summary>
    /// Takes the lock when it is free. If it is already held, this returns true only for the same
    /// owner, so repeat calls by the holder succeed and others fail without changing the lock.
    /// </summary>
    public bool Lock(Transform owner)
    {
        if (!Locked)
        {
            LockObject = owner;
            return true;
        }

        return LockObject == owner;
    }

    public void PlayAnimation(AnimationClip clip)
    {
        // Searches the root's hierarchy instead of using the Animator field; does nothing if no
        // animator wrapper is found.
        var anim = transform.root.GetComponentInChildren<AvatarAnimatorBaseInternal>();
        if (anim == null)
            return;
        var dur = anim.PlayAnimation(clip);
    }

    public void ResetAnimation()
    {
        var anim = transform.root.GetComponentInChildren<AvatarAnimatorBaseInternal>();
        if (anim == null)
            return;
        anim.ForceIdle();
    }

    /// <summary>
    /// If no CharacterController is assigned, one is looked up under the root and initialised. It
    /// is then disabled, with movement, so the root can be posed directly. The root snaps to the
    /// target at once; a null target still marks the avatar attached, and the next LateUpdate
    /// detaches it.
    /// </summary>
    public void AttachTo(Transform target)
    {
        AttachPoint = target;
        IsAttached = true;

        if (Controller.Controller == null)
        {
            Controller.Controller = transform.root.GetComponentInChildren<CharacterController>();
            Controller.InitialiseController();
        }
        Controller.Controller.enabled = false; // reenabled on Controller->TeleportTo()
        Controller.CanMove = false;

        if (AttachPoint != null)
        {
            transform.root.position = AttachPoint.position;
            transform.root.rotation = AttachPoint.rotation;
        }
    }

    /// <summary>
    /// Puts only this transform's yaw onto the root, dropping pitch and roll taken on while
    /// attached, then resets local rotation and restores movement. It relies on
    /// Controller.Controller having been set by AttachTo.
    /// </summary>
    public void Detach()
    {
        IsAttached = false;
        AttachPoint = null;

        transform.root.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
        transform.localRotation = Quaternion.identity;

        Controller.Controller.enabled = true;
        Controller.CanMove = true;
    }

    public void HideAvatar()
    {
        // Acts only once the loader has a skeleton. Renderers under the skeleton are cached on the
        // first hide and disabled; the controller and animator are flagged hidden. The clickable
        // is disabled only while clickability was requested, so ShowAvatar can restore it.
        if (Appearance != null)
        {
            if (Appearance.Skeleton != null)
            {
                if(Appearance != null)
                {
                    if (Appearance.Skeleton != null)
                    {
                        if (_savedRenderers.Count == 0)
                        {
                            // cache renderers on wordly carried objects.
                            Appearance.Skeleton.GetComponentsInChildren<Renderer>(_savedRenderers);
                        }
                    }
                }
                foreach (var aRenderer in _savedRenderers)
                {
                    if (aRenderer != null)
                        aRenderer.enabled = false;
                }

                if (Controller != null)
                {
                    Controller.IsHided = true;
                }

                if (Animator != null)
                {
                    Animator.IsHided = true;
                }

                if (_clickable != null && _isClickable)
                {
                    _clickable.enabled = false;
                }
            }
        }
    }

    public void ShowAvatar()
    {
        if (Appearance != null)
        {
            if (Appearance.Skeleton != null)
            {
                // Re-enables the cached renderers and empties the cache, so the next hide collects
                // renderers afresh, including any added since.
                if (_savedRenderers.Count > 0)
                {
                    foreach (var aRenderer in _savedRenderers)
                    {
                        if (aRenderer != null)
                            aRenderer.enabled = true;
                    }
                    _savedRenderers.Clear();
                }

                if (Controller != null)
                {
                    Controller.IsHided = false;
                }

                if (Animator != null)
                {
                    Animator.IsHided = false;
                }

                if (_clickable != null && _isClickable)
                {
                    _clickable.enabled = true;
                }
            }
        }
    }

    public void TeleportTo(Int32 backgroundID, Vector3 position, Quaternion rotation)
    {
        // A different background ID hands the target pose to the world manager's background
        // change; the same background moves directly.
        if (backgroundID != App.WorldManager.GetCurrentBackgroundID())
        {
            App.WorldManager.ChangeBackground(backgroundID, position, rotation);
        }
        else
        {
            this.TeleportTo(position, rotation);
        }
    }

    public void TeleportTo(Vector3 position, Quaternion rotation)
    {
        // Only the player may teleport, or any avatar while player search is on; others log an
        // error. The parent transform is moved, not this one.
        if (!Player && !App.WorldManager.allowPlayerSearch)
        {
            Debug.LogError("Cannot teleport a non-player avatar.");
            return;
        }

        transform.parent.position = position;
        transform.parent.rotation = rotation;
    }

    /// <summary>
    /// Must be called BEFORE the audio clip is played.
    /// </summary>
    public void CreateLipSync(AudioSource audioSource)
    {
        // Returns early if lip sync is already held, or if the loader lacks a skeleton or mesh
        // renderer.
        if (_lipSync != null)
            return;
        if (
                Appearance == null || Appearance.Skeleton == null
            || Appearance.MeshRenderer == null
           )
        {
            return;
        }
        // Any QuickLipSync already on the skeleton is destroyed immediately, so the new one is the
        // only one. It then gets the source, volume 45 and the mesh renderer, and is on if eye
        // darts are on, otherwise it follows the auto-facial flag.
        QuickLipSync lipSync = Appearance.Skeleton.GetComponent<QuickLipSync>();
        if (lipSync != null)
            DestroyImmediate(lipSync);
        _lipSync = Appearance.Skeleton.AddComponent<QuickLipSync>();
        _lipSync.Source = audioSource;
        _lipSync._volume = 45f;
        _lipSync.Renderer = Appearance.MeshRenderer;
        _lipSync.IsOn = _eyeDart != null ? _eyeDart.IsOn : _isAutoFacial;
    }

    /// <summary>
    /// Set speaking volume for lip-sync
    /// </summary>
    /// <param name="automatic">Volume is auto-detected by physics, not defined by external voice manager</param>
    /// <param name="volume">If automatic is false, we need additional definition for the lip sync volume</param>
    public void SetSpeakingVolume(bool automatic, float volume)
    {
        // Creates lip sync with a null source on demand. If that still fails, for example before
        // the skeleton exists, the call is dropped. With automatic false, lip sync is fed from
        // volume.
        if (_lipSync == null)
            CreateLipSync(null);
        if (_lipSync == null)
            return;
        _lipSync.FeedManually = !automatic;
        _lipSync.ManualVolume = volume;
    }

    /// <summary>
    /// Occurs when the loader has finished.
    /// </summary>
    private void OnLoadFinish()
    {
        // For the local avatar, gender and skeleton are written to the session and the name and
        // title are read from it before OnSelfLoadFinish fires; other avatars fire
        // OnOtherLoadFinish. The clickable is then set up, an animator wrapper is added if missing
        // and bound to the skeleton's Animator, the facial helpers are gathered, and the stored
        // auto-facial flag is reapplied to them.
        UnityEngine.Debug.Log("Player" + AvatarID + "'s skeleton is " + _appearance.Details.Skeleton);

        if (AvatarID == Session.AvatarID)
        {
            // Hack to speed up local player sex-loading.
            Session.AvatarGender =
                (_appearance.Details.Skeleton == SkeletonType.Male) ? Gender.Male : Gender.Female;
            Session.AvatarSkeleton = _appearance.Details.Skeleton;
            Username = Session.UserName;
            Title = Session.UserTitle;

            if (OnSelfLoadFinish != null)
            {
                OnSelfLoadFinish();
            }
        }
        else if (OnOtherLoadFinish != null)
        {
            OnOtherLoadFinish(AvatarID);
        }

        InitialisePlayer();

        if (Animator == null)
        {
            Animator = gameObject.AddComponent<AvatarAnimatorBaseInternal>();
        }

        Animator.Animator = _appearance.Skeleton.GetComponentInChildren<Animator>();
        Animator.SetSkeleton(_appearance.Details.Skeleton);

        _eyeDart = gameObject.GetComponentInChildren<QuickEyeDart>();
        _blink = gameObject.GetComponentInChildren<QuickBlink>();
        _lipSync = gameObject.GetComponentInChildren<QuickLipSync>();

        SetAutoFacial(_isAutoFacial);
    }

    /// <summary>
    /// Called when the avatar has been assigned and downloaded, and we're ready to use our sparkles.
    /// </summary>
    private void InitialisePlayer()
    {
        //Start to setup the clickable component.
        if ((Session.AvatarID != AvatarID) || (GlobalSettings.SelfClickable))
        {
            if (_clickable == null)
            {
                _clickable = gameObject.GetComponent<ClickableBaseInternal>();
            }

            if (_clickable == null)
            {
                CapsuleCollider c = gameObject.AddComponent<CapsuleCollider>();
                c.center = new Vector3(0, 0.9993f, 0);
                c.radius = 0.20f;
                c.height = 1.8f;

                PrimaryCollider = c;

                _clickable = gameObject.AddComponent<ClickableBaseInternal>();

                _clickable.OnClick = new System.Action(OnClick);
            }

            _clickable.Tooltip = "View " + Username + "'s Profile";
        }
    }

    /// <summary>
    /// When this character is clicked on by the user.
    /// </summary>
    private void OnClick()
    {
        UnityEngine.Debug.Log("AvatarComponent:OnClick AvatarID = " + AvatarID);
        // Opens the profile window for this avatar's ID.
        UIManager.PlayerWin.Show(AvatarID);
    }

    public void LateUpdate()
    {
        // Runs the fall check first. An attach point that has gone missing then causes a detach;
        // otherwise the root follows it.
        PositionUpdate();
        // Update the attach position.
        if (IsAttached)
        {
            if(AttachPoint == null)
            {
                Detach();
            }
            else
            {
                transform.root.position = AttachPoint.position;
                transform.root.rotation = AttachPoint.rotation;
            }
        }

        // More than five real-time seconds after the last facial update, every facial slider is
        // zeroed and automatic facials are switched back on. For example, a last update at 10.0
        // and a current time of 15.2 triggers it.
        if (_lastFacialUpdateTime > 0 &&
            Time.realtimeSinceStartup - _lastFacialUpdateTime > 5.0f)
        {
            // Did not recieve a facials update, remove the facial anims from the character.
            if(Appearance != null)
            {
                for (int i = 0; i < CustomisationSliderData.FacialSliders.Length; i++)
                {
                    Appearance.UpdateFacialExpressionSlider(i, 0);
                }
                this.SetAutoFacial(true);
            }
        }
    }

    private void PositionUpdate()
    {
        // Player only. The minimum height is -100 unless world features give one. Below it, the
        // first landmark marked as a spawn point is used; with no such landmark, nothing moves and
        // the warning repeats on each frame.
        if (Player)
        {
            // check if user is on correct possition
            float minHeight = -100.0f;
            if(App.WorldManager.Features != null)
            {
                minHeight = App.WorldManager.Features.MinimumHeight;
            }
            Vector3 avatarPosition = transform.position;
            if (avatarPosition.y < minHeight)
            {
                Debug.LogWarning("User has fallen out of the world, teleporting them to spawn...");
                if(App.WorldManager.Landmarks != null &&
                    App.WorldManager.Landmarks.Length > 0)
                {
                    Landmark landmark = App.WorldManager.Landmarks.FirstOrDefault(a => a.SpawnPoint);
                    if(landmark != null)
                    {
                        TeleportTo(landmark.PositionWithRadius, landmark.SafeRotation);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Move if we need to.
    /// </summary>
    public void ProcessUpdate(AvatarUpdate update)
    {
        // The network update goes to the controller first, then the attach pose is reapplied, so
        // an attachment overrides the controller's move. If the attach point is gone, the avatar
        // detaches and stops there.
        if (Controller != null)
        {
            Controller.ProcessUpdate(update);
        }
        
        // Update the attach position.
        if (IsAttached)
        {
            if (AttachPoint == null)
            {
                Detach();
                return;
            }
            transform.root.position = AttachPoint.position;
            transform.root.rotation = AttachPoint.rotation;
        }
    }

    /// <summary>
    /// Setup the facial animations.
    /// </summary>
    public void ProcessFacialUpdate(VariableHashtable facialAnims)
    {
    }

    /// <summary>
    /// Turns on or off automatic facial animations.
    /// </summary>
    public void SetAutoFacial(bool isON)
    {
        // The flag is stored even before loading, so OnLoadFinish can apply it; helpers are only
        // touched once the loader exists.
        _isAutoFacial = isON;
        if (_appearance != null)
        {
            // Automatic eyedarts
            if (_eyeDart != null)
            {
                _eyeDart.IsOn = isON;
            }

            // Automatic blinking
            if (_blink != null)
            {
                _blink.IsOn = isON;
            }

            // Automatic lip sync
            if (_lipSync != null)
            {
                _lipSync.IsOn = isON;
            }
        }
    }

    public void PlayNetAnimation(string aniName)
    {
    }

    public void AddNetAnimationAndPlay(string aniName, AnimationClip aniClip)
    {
    }

    public void StopNetAnimation(string aniName)
    {
    }

    public void ForceNetIdleAnimation()
    {
    }

    /// <summary>
    /// Clears the shared avatar cache before reloading so the loader does not reuse cached data;
    /// does nothing before Start has assigned the loader.
    /// </summary>
    public void RefreshAvatar()
    {
        if (_appearance != null)
        {
            //Delete our avatar cache.
            App.AssetLoader.ClearAvatarCache();

            _appearance.LoadAvatar(AvatarID, null, true);
        }
    }


    public float InterestingLevel
    {
        get
        {
            // Returns the marked intensity until the expiry time passes, then a baseline of 0.1.
            if (_interestingExpiry > Time.time)
                return _interestingIntensity;
            return 0.1f;
        }
    }
    
    /// <summary>
    /// Both values only grow. Marking at time 5 for 2 seconds and then at time 6 for 0.5 keeps the
    /// expiry at 7. The intensity keeps its maximum, so a later mark of 0.5 after one of 1.0 still
    /// reports 1.0.
    /// </summary>
    public void MarkInteresting(float intensity = 1.0f, float duration = 2.0f)
    {
        _interestingExpiry = Mathf.Max(Time.time + duration, _interestingExpiry);
        _interestingIntensity = Mathf.Max(_interestingIntensity, intensity);
    }
    

    /// <summary>
    /// Destroys the game object.  Network reference must be cleared.
    /// </summary>
    public void ProcessExit()
    {
        // Destroys the whole game object, including this component.
        if (gameObject != null)
        {
            GameObject.Destroy(gameObject);
        }
        else
        {
            Debug.LogWarning("Trying to delete avatar which has already been deleted.");
        }
    }

    private float _interestingIntensity;
    private float _interestingExpiry;

    /// <summary>
    /// Create a new avatar from a name, position, rotation and appearanc.
    /// </summary>
    public static AvatarComponentBaseInternal CreateAvatar(AvatarUpdate seedUpdate)
    {
        // The avatar needs to be downloaded.
        GameObject loaderObject = new GameObject("Avatar - " + seedUpdate.Username + " #" + seedUpdate.AvatarID);
        loaderObject.transform.tag = "Avatars";

        AvatarComponentBaseInternal avatarComponent = loaderObject.AddComponent<AvatarComponentBaseInternal>();
        avatarComponent.Username = seedUpdate.Username;
        avatarComponent.Title = seedUpdate.Title;
        avatarComponent.AvatarID = seedUpdate.AvatarID;
        avatarComponent.Player = false;

        Vector3 pos = Vector3Utils.ArrayToVector(seedUpdate.Position);
        Quaternion rot = Vector3Utils.ArrayToQuaternion(seedUpdate.Rotation);

        // Add a controller that will control user position for teleports, and other distributed physics.
        avatarComponent.Controller = loaderObject.AddComponent<AvatarControllerBaseInternal>();
        CharacterController playerController = loaderObject.AddComponent<CharacterController>();
        playerController.center = new Vector3(0, 1.0f, 0);

        avatarComponent.transform.position = pos;
        avatarComponent.transform.rotation = rot;

        avatarComponent.Controller.ProcessUpdate(seedUpdate);

        App.WorldManager.avatarComponents[seedUpdate.AvatarID] = avatarComponent;

        TransformUtils.SetLayerRecursively(loaderObject, avatarComponent.Player ? LayerPlayer : LayerAvatar);

        return avatarComponent;
    }

    /// <summary>
    /// Updates the appearance over time.
    /// </summary>
    public void Update()
    {
    }

    /// <summary>
    /// Everyframe
    /// </summary>
    public void SetHands(
        Vector3 leftHandPos, Quaternion leftHandRot,
        Vector3 rightHandPos, Quaternion rightHandRot,
        Vector3 chestPos, Quaternion chestRot,
        Vector3 leftElbow, Vector3 rightElbow
        )
    {
        if (AvatarID == Session.AvatarID)
        {
            // Local avatar only. This packs 24 floats: position and Euler angles for the left
            // hand, right hand and chest (six each), then the left and right elbow positions
            // (three each).
            float[] updateArray = new float[24];

            updateArray[0] = leftHandPos.x;
            updateArray[1] = leftHandPos.y;
            updateArray[2] = leftHandPos.z;

            Vector3 leftRotation = leftHandRot.eulerAngles;
            updateArray[3] = leftRotation.x;
            updateArray[4] = leftRotation.y;
            updateArray[5] = leftRotation.z;

            updateArray[6] = rightHandPos.x;
            updateArray[7] = rightHandPos.y;
            updateArray[8] = rightHandPos.z;

            Vector3 rightRotation = rightHandRot.eulerAngles;
            updateArray[9] = rightRotation.x;
            updateArray[10] = rightRotation.y;
            updateArray[11] = rightRotation.z;

            updateArray[12] = chestPos.x;
            updateArray[13] = chestPos.y;
            updateArray[14] = chestPos.z;

            Vector3 chestRotation = chestRot.eulerAngles;
            updateArray[15] = chestRotation.x;
            updateArray[16] = chestRotation.y;
            updateArray[17] = chestRotation.z;

            updateArray[18] = leftElbow.x;
            updateArray[19] = leftElbow.y;
            updateArray[20] = leftElbow.z;
            updateArray[21] = rightElbow.x;
            updateArray[22] = rightElbow.y;
            updateArray[23] = rightElbow.z;
        }
    }
    private AvatarIKMultiTask MultiIK = null;

    private IKGoal IKLeftHand = null;
    private IKGoal IKRightHand = null;
    private IKGoal IKChest = null;

    /// <summary>
    /// Used to stop sounds when application quits.
    /// </summary>
    public void OnApplicationQuit()
    {
        // Stops all sounds only from the local avatar's instance, not from every avatar.
        if (AvatarID == Session.AvatarID)
        {
            AudioManagerBaseInternal.StopAllSounds();
        }
    }

    public void OnDestroy()
    {
    }

    public string PlayerId
    {
        get
        {
            // While player search is on, every instance reports the session's ID.
            if (IsMine)
                return Session.AvatarID.ToString();
            return AvatarID.ToString();
        }
    }

    public Vector3 Position
    {
        get
        {
            // Returns zero instead of throwing when the object has been destroyed.
            try { return transform.position; }
            catch (MissingReferenceException)
            {
                return Vector3.zero;
            }
            catch (NullReferenceException)
            {
                return Vector3.zero;
            }
        }
    }

    public Quaternion Rotation
    {
        get { return transform.rotation; }
    }

    public bool IsTracking
    {
        //Register true for now.
        get
        {
            return true;
        }
    }
}
