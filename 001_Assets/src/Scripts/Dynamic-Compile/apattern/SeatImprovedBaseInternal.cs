#region Using Directives

using UnityEngine;
using UnityEngine.Events;
using ValviVik.Teldevik;
using Object = UnityEngine.Object;
using ValviVik.Teldevik.Utility;

using Random = System.Random;

#endregion

[AddComponentMenu("")]
public class SeatImprovedBaseInternal : SynchronisedObjectBaseInternal
{
	public string SeatSlotID = "";

    protected GameObject ActionTag = null;

	public AnimationClip Animation;

	[Header("Gender-Specific Overrides")]
	public AnimationClip AnimationMale;
	public AnimationClip AnimationFemale;

	public StatueBaseInternal NPC = null;	// Optional NPC, will be parented to the seat and activated on first Start.

   	[Header("Action Tag (Optional)")]
   	public Transform TagLocationOverride = null;
    public Collider AddColliderToHideTag;

    [Header ("Network Adjustments")]
    public bool AlwaysUseSlotID = false;
    
    [Header("Events")]
    public UnityEvent OnStandUp;
    public UnityEvent OnSit;
    public UnityEvent OnPlayerStandUp;
    public UnityEvent OnPlayerSit;

    [Header("IK Targetting")]
    public Transform IKLeftHand;
    [Header("IK Targetting")]
    public Transform IKRightHand;
    [Header("IK Targetting")]
    public Transform IKLeftFoot;
    [Header("IK Targetting")]
    public Transform IKRightFoot;

    internal int CurrentAvatar = 0;
    internal bool HaveAttached;
    private Vector3 _currentAvatarPosition;
    private Quaternion _currentAvatarRotation;

    private AnimationClip GetAppropriateClip (AvatarComponentBaseInternal component)
    {
        if (component.Gender == Gender.Female)
        {
            if (AnimationFemale != null) 
            { 
                return AnimationFemale;  
            }
        }
        
        if (component.Gender == Gender.Male)
        {
            if (AnimationMale != null) 
            { 
                return AnimationMale;  
            }
        }
        
        return Animation;
    }

    protected string UniqueID
	{
		get
		{
			if (Channel.HasSet)
			{
            	return "S" + this.Channel.PlayerID + "_" + this.Channel.Channel + "_" + SeatSlotID;
			}

       		if (AlwaysUseSlotID) { return "S" + SeatSlotID; }

			// Calculate 1/10m grid square.
        	Vector3 pos = this.transform.position;
        	int x = Mathf.FloorToInt(pos.x*10);
        	int y = Mathf.FloorToInt(pos.y*10);
        	int z = Mathf.FloorToInt(pos.z*10);
        	return string.Format("S{0:X}{1:X}{2:X}", x, y, z);
		}
	}

	#region MonoBehaviour

    private static SeatImprovedBaseInternal _tmpGizmoSelected;
    private static Mesh _tmpGizmoMesh;
    private static AnimationClip LastAnimation;

    public void OnDrawGizmosSelected()
    {
        if (Animation == null) { if (AnimationMale != null) { Animation = AnimationMale; } }

        if (Animation == null) { OnDrawGizmos(); return; }
#if UNITY_EDITOR
        if (this.gameObject != UnityEditor.Selection.activeGameObject) { return; }

        if (_tmpGizmoSelected == this)
        {
            if (LastAnimation == Animation)
            {
                if (  _tmpGizmoMesh != null )
                {
                    Matrix4x4 oldMatrix = Gizmos.matrix;
                    Gizmos.matrix = Matrix4x4.TRS(this.transform.position, this.transform.rotation, Vector3.one);
                    Gizmos.color = new Color32(0,128,0,255);
                    Gizmos.DrawMesh(_tmpGizmoMesh, Vector3.zero, Quaternion.Euler(-90,0,0), Vector3.one);
                    Gizmos.color = Color.green;
                    Gizmos.DrawWireMesh(_tmpGizmoMesh, Vector3.zero, Quaternion.Euler(-90,0,0), Vector3.one);
                    Gizmos.matrix = oldMatrix;
                    return;
                }
            }
        }

        if (_tmpGizmoMesh != null) { DestroyImmediate(_tmpGizmoMesh); }
        _tmpGizmoMesh = null;
        _tmpGizmoSelected = this;
        
        string path = UnityEditor.AssetDatabase.GUIDToAssetPath("d8894f08561b2ed45b582d0d949b9fee");
        if (string.IsNullOrEmpty(path)) { return; }
        
        GameObject original = UnityEditor.AssetDatabase.LoadAssetAtPath<GameObject>(path);
        if (original == null) { return; }

        GameObject tmpObject = (GameObject)Object.Instantiate(original);
        if (tmpObject == null) { return; }
        tmpObject.transform.parent = this.transform;
        tmpObject.transform.localPosition = Vector3.zero;
        tmpObject.transform.localRotation = Quaternion.identity;
        tmpObject.transform.name = "** EDITOR PREVIEW DELETE ME **";
        
        Animation.SampleAnimation(tmpObject, 0.01f);
        Mesh newTmpMesh = new Mesh();
        tmpObject.GetComponentInChildren<SkinnedMeshRenderer>().BakeMesh(newTmpMesh);
        _tmpGizmoMesh = newTmpMesh;
        DestroyImmediate(tmpObject);
        LastAnimation = Animation;
#endif
    }

    public void OnDrawGizmos ()
    {
        if (_tmpGizmoSelected == this) { return; }
        float modelHeight = 0.3694917f;
        float seatHeight = 0.63f;
        float chairBackHeight = 0.3f;
        float chairDepth = 2 - (seatHeight + chairBackHeight);
        float bottom = seatHeight / 2 - modelHeight;      
        Gizmos.color = new Color32(0, 255, 0, 255);
        Matrix4x4 oldMatrix = Gizmos.matrix;
        Gizmos.matrix = Matrix4x4.TRS(this.transform.position, this.transform.rotation, Vector3.one);
        Gizmos.DrawWireCube(new Vector3(0, bottom, 0) + Vector3.forward * 0.26f, new Vector3(0.5f, seatHeight, 0.5f));
        float chairBack = seatHeight / 2 + bottom + chairBackHeight / 2;
        Gizmos.DrawWireCube(new Vector3(0, chairBack, 0) + Vector3.forward * 0.125f, new Vector3(0.5f, chairBackHeight, 0.75f));
        Gizmos.DrawWireCube(new Vector3(0, chairBack + chairBackHeight / 2 + chairDepth / 2, 0), new Vector3(0.5f, chairDepth, 0.5f)); 
        Gizmos.color = new Color32(0, 255, 0, 128);
        Gizmos.DrawCube(new Vector3(0, bottom, 0) + Vector3.forward * 0.26f, new Vector3(0.5f, seatHeight, 0.5f));
        Gizmos.DrawCube(new Vector3(0, chairBack, 0) + Vector3.forward * 0.125f, new Vector3(0.5f, chairBackHeight, 0.75f));
        Gizmos.DrawCube(new Vector3(0, chairBack + chairBackHeight / 2 + chairDepth / 2, 0), new Vector3(0.5f, chairDepth, 0.5f));        
        Gizmos.color = Color.white;
        Gizmos.matrix = oldMatrix;
    }

    public void ProcessUpdate()
    {
        if (!HasGlobalProperty("seat_"+UniqueID)) { return; }
        int seatAssignment = this.GetGlobalProperty<int>("seat_" + UniqueID);

        if (seatAssignment == CurrentAvatar ) { return; }

        if (CurrentAvatar != 0) // Player is sitting...
        {
            if (App.WorldManager.avatarComponents.ContainsKey((uint)CurrentAvatar))
            {
                AvatarComponentBaseInternal nuAvatar = App.WorldManager.avatarComponents[(uint)CurrentAvatar];
                nuAvatar.Detach();
                DeAnimate(nuAvatar);
                if (OnStandUp != null) { OnStandUp.Invoke(); }
        
                // Pick them up and move them somewhere safe
                if (CurrentAvatar == Session.AvatarID)
                {
                    nuAvatar.transform.parent.position = _currentAvatarPosition;
                    nuAvatar.transform.parent.rotation = _currentAvatarRotation;
                }
                else
                {
                    nuAvatar.transform.position = _currentAvatarPosition;
                    nuAvatar.transform.rotation = _currentAvatarRotation;
                }
            }
        }

		_currentAvatarPosition = Vector3.zero;
		HaveAttached = false;
		CurrentAvatar = 0;
                        
        if (seatAssignment != 0)
        {
            // See if this avatar is in the current map...
            if (App.WorldManager.avatarComponents.ContainsKey((uint)seatAssignment))
            {
                if (App.WorldManager.avatarComponents[(uint)seatAssignment].Appearance != null)
                {
                    if (App.WorldManager.avatarComponents[(uint)seatAssignment].Appearance.Loaded)
                    {
                        AvatarComponentBaseInternal newAvatar = App.WorldManager.avatarComponents[(uint)seatAssignment];

                        _currentAvatarPosition = newAvatar.transform.position;
                        _currentAvatarRotation = newAvatar.transform.rotation;

                        newAvatar.AttachTo(this.transform);
                        Animate(newAvatar);
                        if (OnSit != null) { OnSit.Invoke(); }
                        
                        CurrentAvatar = seatAssignment;
                        HaveAttached = true;
                        return;
                    }
                }
            }
            
            // Reserved or missing.
            CurrentAvatar = seatAssignment;
            HaveAttached = false;
        }
	}

	public void SeatPlayerAvatar()
	{
		if (CanClick())
		{
			ClickCallback();
		}
	}

	public void UnSeatPlayerAvatar()
	{
		UnSit();
	}

    void Animate(AvatarComponentBaseInternal avatar)
    {
		avatar.PlayAnimation(GetAppropriateClip(avatar));
    }

    void DeAnimate(AvatarComponentBaseInternal avatar)
    {
		avatar.ResetAnimation();
    }

    public void Update()
    {
        if (CurrentAvatar > 0) 	// Player is sitting, or is supposed to be...
        {
			if (!HaveAttached)	// Player NOT parented to seat!
			{
				if (App.WorldManager.avatarComponents.ContainsKey((uint)CurrentAvatar))
				{ 
					if (App.WorldManager.avatarComponents[(uint)CurrentAvatar].Appearance != null)
					{	
                        if (App.WorldManager.avatarComponents[(uint)CurrentAvatar].Appearance.Loaded)
						{
							AvatarComponentBaseInternal newAvatar = App.WorldManager.avatarComponents[(uint)CurrentAvatar];

							_currentAvatarPosition = newAvatar.transform.position;
							_currentAvatarRotation = newAvatar.transform.rotation;

							newAvatar.AttachTo(this.transform);
                            Animate(newAvatar);
                            if (OnSit != null) { OnSit.Invoke(); }

							HaveAttached = true;
						}
					}
				}
			}
        }
    }

    public void Start()
    {
        if (Animation == null)
        {
			Debug.LogWarning ("Warning: Seat does not have an animation, ignoring.");
            return;
        }

        if (NPC != null)
        {
            NPC.transform.parent = this.transform;
            NPC.transform.localPosition = Vector3.zero;
            NPC.transform.localRotation = Quaternion.identity;
            NPC.Animation = Animation;

			HaveAttached = true;
			CurrentAvatar = 1;
            return;
        }

		_currentAvatarPosition = Vector3.zero;

        SubscribeToGlobalPropertyUpdates();
        ProcessUpdate();

        // Ready to create tags, add sit option..
        if (AddColliderToHideTag != null)
        {
            ClickableBaseInternal clickable = AddColliderToHideTag.gameObject.GetComponent<ClickableBaseInternal>();

            if (clickable == null)
            {
                clickable = AddColliderToHideTag.gameObject.AddComponent<ClickableBaseInternal>();

                clickable.CanBeClickedNow = CanClick;
                clickable.OnClick = ClickCallback;
            }
        }
        else
        {
            if (ActionTag == null)
            {
                ActionTag = ActionTagBaseInternal.CreateTag();
                if (TagLocationOverride != null)
                {
                    ActionTag.transform.rotation = TagLocationOverride.rotation;
                    ActionTag.transform.position = TagLocationOverride.position;
                }
                else
                {
                    ActionTag.transform.rotation = transform.rotation;
                    ActionTag.transform.position = transform.position + new Vector3(0, 1f, 0);
                }
                ActionTag.transform.parent = transform;
                ActionTagBaseInternal newTag = ActionTag.GetComponent<ActionTagBaseInternal>();
                newTag.OnClick = ClickCallback;
                newTag.CanClick = CanClick;
            }
        }
        
        // Check for avatar exit
        App.WorldManager.AddAvatarDelegate(avatarRemove);
    }

    private bool CanClick()
    {
        if (App.WorldManager.GetLocalAvatarComponent() != null)
        {
            if (App.WorldManager.GetLocalAvatarComponent().Locked) { return false; }
        }
            
        if (CurrentAvatar != 0) { return false; }

        return true;
    }
    
    void ClickCallback()
    {
        AvatarComponentBaseInternal localAvatar = App.WorldManager.GetLocalAvatarComponent();

        // Only one can way at the same time.
        if (!localAvatar.Lock(transform)) { return; }

        this.SetGlobalProperty("seat_"+UniqueID, (int)Session.AvatarID);

        _currentAvatarPosition = localAvatar.transform.parent.position;
        _currentAvatarRotation = localAvatar.transform.parent.rotation;

        localAvatar.AttachTo(this.transform);
        Animate(localAvatar);

        CurrentAvatar = (int)Session.AvatarID;
        HaveAttached = true;

        if (OnPlayerSit!=null) { OnPlayerSit.Invoke(); }
        if (OnSit!=null) { OnSit.Invoke(); }

        UIBaseInternal.SetActivityButton(Translation.Get("ButtonStandUp"), UnSit, "");

        if (App.PlatformChecks.IsVrActive())
        {
            VRManager.MoveCameraToPlayer();
        }
    }
    
    public override void OnGlobalPropertyUpdate(System.Collections.Generic.IDictionary<object, object> updates)
    {
        if (updates.ContainsKey("seat_"+UniqueID))
        {
            ProcessUpdate();
        }
        base.OnGlobalPropertyUpdate(updates);
    }
    #endregion
    
    public void OnDestroy()
    {
        if (Session.AvatarID == CurrentAvatar)
        {
            UnSit();
        }
        else
        {
            if (CurrentAvatar>0)
            {   
                if (App.WorldManager.avatarComponents.ContainsKey((uint)CurrentAvatar))
                {
                    AvatarComponentBaseInternal strandedPlayerAvatar = App.WorldManager.avatarComponents[(uint)CurrentAvatar];
                    strandedPlayerAvatar.Detach();
                    DeAnimate(strandedPlayerAvatar);
                    if (OnStandUp!=null) { OnStandUp.Invoke(); }

                    strandedPlayerAvatar.transform.position = _currentAvatarPosition;
                    strandedPlayerAvatar.transform.rotation = _currentAvatarRotation;
                }
            }
        }
    }

    private CameraOrbitBaseInternal Orbit = null;

    void UnSit()
    {
        AvatarComponentBaseInternal localAvatar = App.WorldManager.GetLocalAvatarComponent();
        if (localAvatar != null)
        {
            if (localAvatar.AvatarID == CurrentAvatar)
            {
				this.SetGlobalProperty("seat_" + UniqueID, (int)0); // 0 - no object
                UIBaseInternal.ClearActivityButton(Translation.Get("ButtonStandUp"));
                localAvatar.ClearLock();
                localAvatar.Detach();

                if (_currentAvatarPosition != Vector3.zero)
                {
                    localAvatar.transform.parent.position = _currentAvatarPosition;
                    localAvatar.transform.parent.rotation = _currentAvatarRotation;
                    _currentAvatarPosition = Vector3.zero;
                }
                DeAnimate(localAvatar);
                HaveAttached = false;
                CurrentAvatar = 0;
                
                if (OnPlayerStandUp != null) { OnPlayerStandUp.Invoke(); }
                if (OnStandUp != null) { OnStandUp.Invoke(); }

                if (Orbit != null)
                {
                    CameraManager.SwitchToCamera(CameraType.PlayerCam, null, default(Vector3));
                    Destroy(Orbit);
                }
            }
        }
    }

    void avatarRemove (uint avatarID)
    {
        if (CurrentAvatar == (int)avatarID)
        {
			HaveAttached = false;
			CurrentAvatar = 0;
			this.SetGlobalProperty("seat_" + UniqueID, (int)0); // 0 - no object
        }
    }
}
