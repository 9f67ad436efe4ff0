using App;
using Cinemachine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This is our base class when it comes to doing vehicles. 
/// </summary>
[Serializable]
[AddComponentMenu("")]
public class BaseVehicleBehaviourBaseInternal : SynchronisedObjectBaseInternal, IVehicleControl
{
    // Const
    private const float WalkSpeed = 4f;

    #region Privates 
    private bool _isHasPlayed;
    private AvatarControllerBaseInternal _rpgController;

    [Header("Animation Settings (Simple)")]
    public Transform SeatRoot;
    public AnimationClip RideAnimation;
    #endregion
    
    #region Protected 
    private Rigidbody _rigid;
    #endregion

    private Vector3 _lastSyncPosition = Vector3.zero;
    private float _lastSyncTime;
    private int _lastDeactivationTick;

    // Original physics timestep, restored when leaving the vehicle
    private float OriginalPhysicsTimestep = -1f;

    // Update related
    private bool _adjustTransform;
    private bool _adjustRot;
    private bool _adjustPos;

    // Target position
    private Vector3 _targetPos;
    private Vector3 _targetVel;
    private Vector3 _targetRot;
    private Vector3 _targetRotVel;
    private float _targetSyncTime;
    
    public bool SuppressDeactivaion;

    /// <summary>
    /// Constructor
    /// </summary>
    public BaseVehicleBehaviourBaseInternal()
    {
        IsSpawnByUser = false;
    }

    #region Properties

    /// <summary>
    /// Holds a link to the spawn vehicle
    /// </summary>
    public VehicleRespawnBaseInternal SpawnPad { get; set; }
    
    /// <summary>
    /// The rigidbody reference.
    /// </summary>
	private Rigidbody RigidBody
	{
		get
		{
			if (_rigid == null)
			{
				_rigid = ComponentFinder.GetVehicleRigidBody(gameObject);
			}
			
			return _rigid;
		}
	}

	/// <summary>
	/// Gets whether the player is the driver of the vehicle.
	/// </summary>
	public bool IsPlayerDriver
	{
		get { return Active ? Channel.Mine : false; }
	}

	/// <summary>
	/// Gets or sets whether the vehicle is actively in use
	/// </summary>
	public bool Active { get; protected set; }

	/// <summary>
	/// Gets or sets the position of the vehicle
	/// </summary>
	protected virtual Vector3 Position { get; set; }

	/// <summary>
	/// Gets the last active vehicle registered.
	/// </summary>
	public static BaseVehicleBehaviourBaseInternal ActiveVehicle { get; protected set; }
	
	/// <summary>
	/// Gets or sets whether the user has been taken control of the vehicle
	/// by some other function
	/// </summary>
	public bool Locked { get; set; }

	/// <summary>
	/// Gets/sets whether the vehicle is by the user that spawned it.
	/// </summary>
	public bool IsSpawnByUser { get; set; }

    #endregion
    
    #region Initialisation

    /// <summary>
    /// Initialise our custom car object
    /// </summary>
    protected void Initialise()
	{
        SubscribeToNetworkMessages();

        // Make sure the object has a collider attached
        Collider mainCollider = GetComponentInChildren<Collider>();
		if (mainCollider == null)
		{
			Debug.Log("The collider is null!");
			return;
		}
		
		// Grab reference to the clickable attached to the collider
		ClickableBaseInternal clickable = mainCollider.gameObject.GetComponentInChildren<ClickableBaseInternal>();
		if (clickable == null)
		{
			// Add a clickable if one doesn't exist, so we can interact with the ride.
			clickable = mainCollider.gameObject.AddComponent<ClickableBaseInternal>();
		}
		
		// Assign the click trigger
		clickable.OnClick = TriggerOnClick;

        #region Editor Only Actions
        if (Application.isEditor)
        {
            // Setup to allow spawning from the editor.
            if (Channel.PlayerID == 0 && Channel.Channel == 0 && !WorldManager.allowPlayerSearch)
            {
                Debug.Log("Developer mode - assigning channel to randomly spawned object.");
                MessageChannel channel = Channel;
                channel.PlayerID = Session.AvatarID;
                channel.Channel = 1337;
                Channel = channel;
            }
        }
        #endregion

        // Specifies whether the player interacted with this vehicle.
        if (Channel.PlayerID == Session.AvatarID)
		{
			IsSpawnByUser = true;
		}

		// If it was played by a user, monitor
		if (IsSpawnByUser)
		{
			StartCoroutine(AutoDeactivationRoutine());
        }

        if (RigidBody != null)
        {
            RigidBody.interpolation = RigidbodyInterpolation.None;
        }
    }

	/// <summary>
	/// Despawn the vehicle 90 seconds after spawning if it was never used.
	/// </summary>
	/// <returns></returns>
	private IEnumerator AutoDeactivationRoutine()
	{
		yield return new WaitForSeconds(90f);
		
		// If the vehicle isn't active and has never been activated
		// destroy the vehicle.
		if (!Active && !_isHasPlayed)
		{
			Destroy(gameObject);
			if (SpawnPad != null)
			{
				SpawnPad.DestroyVehicle(Session.AvatarID);
			}
			
			SendMessageToAllClients("VehicleDespawn", new VariableHashtable()
			{
				{0, (byte[]) Channel},
				{1, (int) Session.AvatarID}
			}, true, false, false);
		}
	}

    #endregion

    public virtual void OnDisable()
    {
        Debug.Log("Vehicle is disabled, attempting to restore control...");
        OnDestroy();
    }

	/// <summary>
	/// Implicit destructor
	/// </summary>
    public virtual void OnDestroy()
    {
        if (!Channel.Mine && Channel.PlayerID != 0 && !WorldManager.allowPlayerSearch)
            return;
        
		Debug.Log("Vehicle is destroyed, attempting to restore control...");
        
		// If we are connected
        if (NetworkBaseInternal.IsConnected)
        {
			// If the vehicle was spawned by the user.
            if (IsSpawnByUser)
            {
				// Remove the activation and deactivation script messages
                NetworkBaseInternal.RemoveScriptMessageFromRoomCacheString(new VariableHashtable()
                {
                    {193, "ActivateVehicle"},
                    {0, (byte[]) Channel}
                });

                NetworkBaseInternal.RemoveScriptMessageFromRoomCacheString(new VariableHashtable()
                {
                    {193, "DeactivateVehicle"},
                    {0, (byte[]) Channel}
                });
            }
        }
        
        // Cleanup the vehicle
        CleanupVehicle();
    }

    /// <summary>
    /// Triggered when the vehicle is clicked/interacted with
    /// </summary>
    protected virtual void TriggerOnClick()
    {
		// If the vehicle is locked.
        if (Locked)
        {
            return;
        }
        
		// Check if the vehicle is currently active
        if (Active)
        {
			// Attempt to clear the lock if it exists (Clears as player is exiting)
            if (WorldManager.GetLock().Locked)
            {
                WorldManager.GetLock().ClearLock();
            }
            
			// Deactivate the vehicle.
            DeactivateVehicle();
            return;
        }
        
		// Check if the lock exists.
        if (WorldManager.GetLock().Locked)
        {
            return;
        }

        // Ensure the vehicle isn't owned by another player.
        if (!WorldManager.allowPlayerSearch)
        {
            if (Channel.PlayerID > 0 && Session.AvatarID != Channel.PlayerID)
            {
                HintManager.NotifyUser("Vehicle", "This vehicle is owned by another player.", Constants.NoticeType.Warning);
                return;
            }
        }
        
		// Check whether this vehicle is spawned by the user.
        if (IsSpawnByUser)
        {
			// Determine if the player is standing on top of something.
            Transform parent = PlayerCharacter.transform.parent;
            if (parent != null)
            {
				// If the parent of the player is not this object
                if (parent != transform)
                {
                    if (parent.gameObject.GetComponent<BaseVehicleBehaviourBaseInternal>() != null)
                    {
                        HintManager.NotifyUser("Vehicle", "Get off your current vehicle before riding another one.", Constants.NoticeType.Warning);
                        return;
                    }
                }
            }
        }
		
		// Activate the vehicle.
		ActivateVehicle();
		
		// If there's a spawn pad, mark the vehicle being taken.
        if (SpawnPad != null)
        {
            SpawnPad.VehicleTaken(this);
        }
    }

    /// <summary>
    /// Synchronise the vehicle's position with the world.
    /// </summary>
    protected void SyncStateWithWorld()
    {
        if (NetworkBaseInternal.IsConnected)
        {
            if (IsSpawnByUser && IsPlayerDriver)
            {
                if (Vector3Utils.SqrDistance(_lastSyncPosition, transform.position) < (3 * 3))
                {
                    // Sync less often in crowded worlds.
                    float interval = WorldManager.avatarComponents.Count > 5 ? 2f : 0.2f;
                    if (Time.time - _lastSyncTime < interval || _lastSyncPosition == transform.position)
                        return;
                }

                // If the player is the one driving, send the vehicle's position
                _lastSyncPosition = transform.position;
                _lastSyncTime = Time.time;

                // Send the vehicle position to the network
                SendMessageToAllClients("VehiclePosition", new VariableHashtable()
                {
                    {0, (byte[]) Channel},
                    {1, Vector3Utils.ToFloatArray(transform.position)},
                    {2, Vector3Utils.ToFloatArray(transform.rotation)},
                    {3, Vector3Utils.ToFloatArray(RigidBody.velocity)},
                    {4, Vector3Utils.ToFloatArray(RigidBody.angularVelocity)}
                }, true, false, false);
            }
        }
    }

    /// <summary>
    /// Activates the vehicle for the user.
    /// </summary>
    public void ForceActivation()
    {
        ActivateVehicle();
    }

	/// <summary>
	/// Force a deactivation of the vehicle
	/// </summary>
    public void ForceDeactivation()
    {
        DeactivateVehicle();
    }

    /// <summary>
    /// Activates the vehicle for the user.
    /// </summary>
    protected virtual void ActivateVehicle()
    {
        // put physics into vehicle mode.
        if (OriginalPhysicsTimestep < 0)
            OriginalPhysicsTimestep = Time.fixedDeltaTime;

        Time.fixedDeltaTime = 0.016666668f;

        // Attempt to lock the user to the vehicle
        if (!WorldManager.GetLock().Lock(transform))
        {
            Debug.Log("Unable to activate vehicle - player is currently locked due to " + WorldManager.GetLock().GetLockName());
            Time.fixedDeltaTime = OriginalPhysicsTimestep;
            return;
        }
        
		// Toggle the activity button to the "Exit Vehicle" message
        UIBaseInternal.SetActivityButton("Exit Vehicle", () =>
		{
			// Attempt to clear the user lock
            if (WorldManager.GetLock().Locked)
            {
                WorldManager.GetLock().ClearLock();
            }
            
			// Deactivate the vehicle.
            DeactivateVehicle();
		}, "Get out of your current vehicle.");

        // Notify the user about controls of the vehicle
        HintManager.NotifyUser("Riding Vehicles", "Use the W, A, S and D keys to move. Click again to exit.", Constants.NoticeType.Info);

        // Change the camera settings for the driver.
		CameraManager.MainCamera.GetComponent<CinemachineBrain>().m_UpdateMethod = CinemachineBrain.UpdateMethod.FixedUpdate;
		TakeCameraControls(null);
		
		// Turn off cloth colliders on our local avatar
		PlayerAvatar.Appearance.DisableClothColliders();
		
		
		// Attach the user avatar to the seat root,
        // if not just attach it to the vehicle.
        if (SeatRoot == null)
        {
            PlayerAvatar.AttachTo(transform);
        } else
        {
			PlayerAvatar.AttachTo(SeatRoot);
        }

		// Prevent the player capsule collider from messing with the vehicles collisions.
		if (PlayerAvatar.PrimaryCollider != null)
		{
        	PlayerAvatar.PrimaryCollider.enabled = false;
		}

        // Disable the player controller to prevent random rotation.
        PlayerCharacter.GetComponent<CharacterController>().enabled = false;
		
		// Play the riding animation.
        PlayRideAnimation();

        if (RigidBody != null)
        {
	        RigidBody.isKinematic = false;
        }

        if (NetworkBaseInternal.IsConnected)
        {
            //Notify children...
            if (IsSpawnByUser)
            {
                // Send the message to other clients
                SendMessageToAllClients("ActivateVehicle", new VariableHashtable()
                {
                    {0, (byte[]) Channel}, // actionview id in byte array
                    {1, (int) Session.AvatarID} // player id
                }, true, false, true);
            }
        }
        
		// Update valid flags
        _isHasPlayed = true;
        Active = true;
        ActiveVehicle = this;

        if (_rpgController == null)
        {
            _rpgController = PlayerCharacter.GetComponent<AvatarControllerBaseInternal>();
        }

        _rpgController.SendNetworkUpdates = false;

        // If we're in VR, force a sync.
        if (PlatformChecks.GetPlatformAppId())
        {
            if (VRManager.Instance != null)
            {
                VRManager.Instance.WantSyncCamera = true;
            }
        }
    }

    /// <summary>
    /// Forces the vehicle to deactivate.
    /// </summary>
    protected virtual void DeactivateVehicle()
    {
        if (NetworkBaseInternal.IsConnected) 
        {
			// Notify the network of the deactivation
            if (IsSpawnByUser)
            {
                SendMessageToAllClients("DeactivateVehicle", new VariableHashtable()
                {
                    {0, (byte[]) Channel}, // actionview id in byte array
                    {1, (int) Session.AvatarID} // player id
                }, true, false, true);
            }
        }

		// Cleanup the vehicle
        CleanupVehicle();

		// Toggle off the "exit vehicle" button.
        UIBaseInternal.ClearActivityButton("Exit Vehicle");

        // Release camera control sync.
        if (PlatformChecks.GetPlatformAppId())
        {
            if (VRManager.Instance != null)
            {
                VRManager.Instance.WantSyncCamera = false;
            }
        }
    }

    private void CleanupVehicle()
    {
        // Restore physics.
        if (OriginalPhysicsTimestep > 0)
            Time.fixedDeltaTime = OriginalPhysicsTimestep;

        if (Active)
        {
			// Reset the smart update method.
            CameraManager.MainCamera.GetComponent<CinemachineBrain>().m_UpdateMethod = CinemachineBrain.UpdateMethod.SmartUpdate;
            // Cleanup the player
            if (PlayerAvatar != null)
            {
                // Clear controller lock.
                PlayerAvatar.ClearLock();

                // Re-enable cloth colliders.
                PlayerAvatar.Appearance.EnableClothColliders();

                // Reset avatar to idle state.
                PlayerAvatar.Detach();

                // Re-enable controller.
                PlayerAvatar.Controller.CanMove = true;
                // Let it roam freely.

                // Restore the player capsule collider.
                if (PlayerAvatar.PrimaryCollider != null)
                {
                    PlayerAvatar.PrimaryCollider.enabled = true;
                }

				// Put character controller back on.
                PlayerCharacter.GetComponent<CharacterController>().enabled = true;

                PlayerAvatar.Animator.ForceIdle();
            }

            // If the vehicle was owned by this user, queue it to be deleted
            if (IsSpawnByUser)
            {
                StartCoroutine(DeactivationRoutine(_lastDeactivationTick = Time.frameCount));
            }

			// Clear up camera controls from the vehicle
            ReleaseCameraControls();

			// Clear valid flags.
            Active = false;
            ActiveVehicle = null;

            if (_rpgController == null)
            {
                _rpgController = PlayerCharacter.GetComponent<AvatarControllerBaseInternal>();
            }

            _rpgController.SendNetworkUpdates = true;
            
			// Put the vehicle back into the secured state.
            if (RigidBody != null)
            {
	            RigidBody.isKinematic = true;
            }
        }
    }

	/// <summary>
	/// Deactivates the vehicle with the tick set.
	/// </summary>
	/// <param name="deactivateTick"></param>
	/// <returns></returns>
    private IEnumerator DeactivationRoutine(int deactivateTick)
    {
        if (SuppressDeactivaion)
            yield break;

        yield return new WaitForSeconds(10);

		// If no later deactivation has happened since
        if (_lastDeactivationTick == deactivateTick)
        {
			// If the vehicle is no longer in use
            if (!Active)
            {
				// Destroy the vehicle
                Destroy(gameObject);

				// Destroy the vehicle on the pads end.
                if (SpawnPad != null)
                {
                    SpawnPad.DestroyVehicle(Session.AvatarID);
                }

				// Send the network a message to do the same thing.
                if (NetworkBaseInternal.IsConnected)
                {
                    SendMessageToAllClients("VehicleDespawn", new VariableHashtable()
                    {
                        {0, (byte[]) Channel},
                        {1, (int) Session.AvatarID}
                    }, true, false, false);
                }
            }
        }
    }
    #region Network

    /// <summary>
    /// Process the network messages
    /// </summary>
    public override void OnRecieveMessage(string messagename, IDictionary<object, object> message)
    {
        // -------------------------------------------------------------
        // Vehicle Despawn Instruction
        // -------------------------------------------------------------
        if (messagename == "VehicleDespawn")
        {
            if ((ulong)(MessageChannel)(byte[])message[0] == (ulong)Channel)
            {
                ProcVehicleDespawnNetMessage((int) message[1]);

                return;
            }
        }

        // -------------------------------------------------------------
        // Vehicle Play Instruction
        // -------------------------------------------------------------
        if (messagename == "ActivateVehicle")
        {
            if ((ulong)(MessageChannel)(byte[])message[0] == (ulong)Channel)
            {
                ProcActivateVehicleNetMessage((int) message[1]);

                return;
            }
        }
        
        // -------------------------------------------------------------
        // Vehicle Stop Instruction
        // -------------------------------------------------------------
        if (messagename == "DeactivateVehicle")
        {
            if ((ulong)(MessageChannel)(byte[])message[0] == (ulong)Channel)
            {
                ProcDeactivateVehicleNetMessage((int) message[1]);

                return;
            }
        }
        
        // -------------------------------------------------------------
        // Position Sync
        // -------------------------------------------------------------
        if (messagename == "VehiclePosition")
        {
            // Process the instruction
            if ((ulong)(MessageChannel)(byte[])message[0] == (ulong)Channel)
            {
                if (!IsPlayerDriver)
                {
                    // Force the ride to lock if it's not already locked
                    if (!Locked)
                    {
                        ProcActivateVehicleNetMessage((int) Channel.PlayerID);
                    }

                    ProcVehiclePositionNetMessage(message);

                    return;
                }
            }
        }
        
        base.OnRecieveMessage(messagename, message);
    }

    /// <summary>
    /// Handles an activation message from the network
    /// </summary>
    /// <param name="playerId"></param>
    private void ProcActivateVehicleNetMessage(int playerId)
    {
        ActivateOtherVehicle(playerId);
    }

    /// <summary>
    /// Attempts to activate the vehicle for the user via the netowrk
    /// </summary>
    public void ActivateOtherVehicle(int playerId)
    {
        // If the channel is 0 for the player, skip :/
	    if (Channel.PlayerID == 0 || playerId == 0)
	    {
		    Debug.Log("Ignoring activation for vehicle request targetting the avatar 0.");
		    return;
	    }
        
		// If the user is local.
		if (Session.AvatarID == playerId)
		{
			Debug.Log("Ignoring activation for vehicle request targetting the player avatar.");
			return;
		}
        
		// Find the avatar for the player. 
        if (WorldManager.avatarComponents.ContainsKey((uint) playerId))
        {
			// Grab the avatars player component
            AvatarComponentBaseInternal avatar = WorldManager.avatarComponents[(uint) playerId];
            if (avatar != null)
            {
				// Move the player to the seat root, if it doesn't exist
				// move to the vehicle itself.
                if (SeatRoot == null)
                {
                    avatar.AttachTo(transform);
                } else
                {
                    avatar.AttachTo(SeatRoot);
                }

				// Disable the primary collider so it doesn't mess with the vehicle.
                if (avatar.PrimaryCollider != null)
	                avatar.PrimaryCollider.enabled = false;

				// Disable cloth colliders
				avatar.Appearance.DisableClothColliders();

				// Shut down the character controller
                avatar.Controller.Controller.enabled = false;

                // Play the ride animation.
                PlayNetRideAnimation(avatar);
            }
        }

		// Let the vehicle be driven by the network updates.
		ComponentFinder.GetVehicleRigidBody(gameObject).isKinematic = true;
        Locked = true;

        // Mark the vehicle as used.
        _isHasPlayed = true;

        OnNetworkActivate();
    }

	protected virtual void OnNetworkActivate()
	{
	}

	protected virtual void OnNetworkDeactivate()
	{
	}

    /// <summary>
    /// Handles a deactivation message from the network
    /// </summary>
    /// <param name="playerId"></param>
    private void ProcDeactivateVehicleNetMessage(int playerId)
    {
	    // If the channel is 0 for the player, skip :/
	    if (playerId == 0)
	    {
		    Debug.Log("Ignoring activation for vehicle request targetting the avatar 0.");
		    return;
	    }
        
		// If the user is local.
		if (Session.AvatarID == playerId)
		{
			Debug.Log("Ignoring activation for vehicle request targetting the player avatar.");
			return;
		}
        
        // Find the avatar for the player. 
        if (WorldManager.avatarComponents.ContainsKey((uint) playerId))
        {
            // Grab the avatars player component
            AvatarComponentBaseInternal avatar = WorldManager.avatarComponents[(uint) playerId];
            if (avatar != null)
            {
                // stop syncing position
                avatar.Detach();

                // Re-enable cloth colliders
                avatar.Appearance.EnableClothColliders();

                // Turn on player controller
                avatar.Controller.Controller.enabled = true;

                // Restore movement of remote avatar
	            if (avatar.PrimaryCollider != null)
		            avatar.PrimaryCollider.enabled = true;
		
                avatar.Animator.ForceIdle();

                AvatarControllerBaseInternal controller = avatar.gameObject.GetComponent<AvatarControllerBaseInternal>();
                if (controller != null)
                    controller.CanMove = true;
            }
        }

		// Let go of vehicle owned by the other player
		ComponentFinder.GetVehicleRigidBody(gameObject).isKinematic = true;

        Locked = false;

        OnNetworkDeactivate();
    }

	/// <summary>
	/// Handles a despawn message from the network
	/// </summary>
	/// <param name="playerId"></param>
    private void ProcVehicleDespawnNetMessage(int playerId)
    {
        if (SpawnPad != null)
        {
            SpawnPad.DestroyVehicle((uint) playerId);
        }

        Destroy(gameObject);
    }

	/// <summary>
	/// Handles the position sync from the network
	/// </summary>
	/// <param name="message"></param>
	private void ProcVehiclePositionNetMessage(IDictionary<object, object> message)
	{
        _targetPos = Vector3Utils.ArrayToVector(message[1] as float[]);
        _targetRot = Vector3Utils.ArrayToQuaternion(message[2] as float[]).eulerAngles;
        _targetVel = Vector3Utils.ArrayToVector(message[3] as float[]);
        _targetRotVel = Vector3Utils.ArrayToVector(message[4] as float[]);
        _targetSyncTime = Time.time;

        // tell mobile updater to process the updates.
        _adjustTransform = true;
	}

	/// <summary>
	/// Begin riding the ride
	/// </summary>
	private void PlayRideAnimation()
	{
		if (RideAnimation != null)
		{
            // Enable animation of vehicle occupant.
            float length = PlayerAvatar.Animator.PlayAnimation(RideAnimation);
        } else
		{
            // Begin idling by switching of animation state (neutral form).
            PlayerAvatar.Animator.ForceIdle();
        }
    }

    /// <summary>
    /// Begin riding the ride (remote side)
    /// </summary>
    private void PlayNetRideAnimation(AvatarComponentBaseInternal com)
    {
        if (RideAnimation != null)
        {
            // Enable animation of vehicle occupant.
            float length = com.Animator.PlayAnimation(RideAnimation);
        }
        else
        {
            // Begin idling by switching off animation state (neutral form).
            com.ForceNetIdleAnimation();
        }
    }
    #endregion
    
    #region Optimization (WIP)

    protected void PosSyncUpdate()
    {
        if (_adjustTransform)
        {
            Vector3 adjust = _targetPos + ((Time.time - _targetSyncTime) * _targetVel);
            Vector3 rot = _targetRot + ((Time.time - _targetSyncTime) * _targetRotVel);

            // Prevent messing with transition.
            // Determine distance to destination
            float distance = Vector3.Distance(adjust, transform.position);
            if (distance > 0.05f)
            {
                transform.position = Vector3.Lerp(transform.position, adjust, Time.deltaTime * 5);
                _adjustPos = true;
            }
            else
            {
                _adjustPos = false;
            }

            // Short adjustion if needed.
            float distRot = Vector3.Distance(rot, transform.eulerAngles);
            if (Mathf.Abs(distRot) > 1.0f)
            {
                transform.eulerAngles = new Vector3(
                    Mathf.LerpAngle(transform.eulerAngles.x, rot.x, Time.deltaTime * 5),
                    Mathf.LerpAngle(transform.eulerAngles.y, rot.y, Time.deltaTime * 5),
                    Mathf.LerpAngle(transform.eulerAngles.z, rot.z, Time.deltaTime * 5)
                ); // Set rotation (without any extra velocity mess)
                _adjustRot = true;
            }
            else
            {
                _adjustRot = false;
            }

            // Complete
            if (!_adjustPos && !_adjustRot)
            {
                _adjustTransform = false;
            }
        }
    }
    #endregion
}
