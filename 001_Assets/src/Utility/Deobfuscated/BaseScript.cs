/*
 * Base for scripts that act on the player avatar, the network room and the camera. Message
 * channels come from a static counter shared by every script, or are derived from the object's
 * position. Room-wide properties are kept in a local table when allowPlayerSearch is set, and are
 * otherwise sent through NetworkBaseInternal. Camera helpers switch between follow, fixed and
 * player cameras and lock or free the avatar's movement; InstantiateSynchronised spawns objects
 * and binds them to a channel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class BaseScript : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances; each channel request takes the next value, starting at 1.
    /// </summary>
    private static uint _currentChannelID = 1;

    private GameObject _playerCharacter;
    private Transform _lastTrackingTarget;

    /// <summary>
    /// Only SupressCamera and SupressCameraRelease change this, and IsCameraSuppressed reports it.
    /// </summary>
    private static Transform _suppressCamera;

    protected AvatarComponentBaseInternal ExecutingAgent => App.WorldManager.GetPlayerAvatar();

    /// <summary>
    /// Expects the avatar to have a parent transform. It throws when there is no player avatar.
    /// </summary>
    protected GameObject PlayerCharacter
    {
        get
        {
            if (App.WorldManager.GetPlayerAvatar() != null)
            {
                return App.WorldManager.GetPlayerAvatar().transform.parent.gameObject;
            }

            Debug.LogError("Unable to find PlayerAvatar");
            throw new System.Exception("Error - unable to access player avatar");
        }
    }

    protected AvatarComponentBaseInternal PlayerAvatar => App.WorldManager.GetPlayerAvatar();

    /// <summary>
    /// Every call uses up a new channel number. The player ID is 0 in allowPlayerSearch mode and
    /// the session's avatar ID otherwise.
    /// </summary>
    protected MessageChannel GetFreeMessageChannel()
    {
        if (App.WorldManager.allowPlayerSearch)
        {
            return new MessageChannel
            {
                Channel = _currentChannelID++,
                PlayerID = 0,
                HasSet = true
            };
        }

        return new MessageChannel
        {
            Channel = _currentChannelID++,
            PlayerID = Session.AvatarID,
            HasSet = true
        };
    }

    /// <summary>
    /// Outside allowPlayerSearch mode the channel depends only on the position, so any call for the
    /// same position gives the same channel.
    /// </summary>
    protected MessageChannel GetSceneMessageChannel()
    {
        if (App.WorldManager.allowPlayerSearch)
        {
            return new MessageChannel
            {
                Channel = _currentChannelID++,
                PlayerID = 0,
                HasSet = true
            };
        }

        var position = base.transform.position;
        // Positions are floored to 0.1 unit cells. For example, x = 1.25 gives 12 and z = -0.35
        // gives -4, so objects in the same cell share a channel.
        var x = Mathf.FloorToInt(position.x * 10f);
        var y = Mathf.FloorToInt(position.y * 10f);
        var z = Mathf.FloorToInt(position.z * 10f);
        var fnvHash = 17;
        // An int's GetHashCode is the value itself. The multiplications wrap around on overflow
        // instead of failing, under C#'s default unchecked arithmetic.
        fnvHash = fnvHash * 486187739 + x.GetHashCode();
        fnvHash = fnvHash * 486187739 + y.GetHashCode();
        fnvHash = fnvHash * 486187739 + z.GetHashCode();

        return new MessageChannel
        {
            Channel = (uint)fnvHash,
            PlayerID = 0,
            HasSet = true
        };
    }

    /// <summary>
    /// The int key is cast to a byte, so 256 looks up key 0. The result is false whenever the
    /// client is not connected, whatever the local table holds.
    /// </summary>
    protected bool HasGlobalProperty(int accessor)
    {
        if (!NetworkBaseInternal.IsConnected)
        {
            return false;
        }

        if (NetworkBaseInternal.RoomProperties.ContainsKey((byte)accessor))
        {
            return true;
        }

        return false;
    }

    protected bool HasGlobalProperty(byte accessor)
    {
        if (!NetworkBaseInternal.IsConnected)
        {
            return false;
        }

        if (NetworkBaseInternal.RoomProperties.ContainsKey(accessor))
        {
            return true;
        }

        return false;
    }

    protected bool HasGlobalProperty(string accessor)
    {
        if (!NetworkBaseInternal.IsConnected)
        {
            return false;
        }

        // String keys and byte keys are separate entries in the room table.
        if (NetworkBaseInternal.RoomProperties.ContainsKey(accessor))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Disconnected or missing keys give default(T); a missing key also logs a warning. Unboxing
    /// requires the stored type to match exactly, so a stored int read as long throws.
    /// </summary>
    protected T GetGlobalProperty<T>(int key)
    {
        byte b = (byte)key;
        if (!NetworkBaseInternal.IsConnected)
        {
            return default(T);
        }

        if (NetworkBaseInternal.RoomProperties.ContainsKey(b))
        {
            return (T)NetworkBaseInternal.RoomProperties[b];
        }

        Debug.LogWarning("Unable to find global property: " + b);
        return default(T);
    }

    protected T GetGlobalProperty<T>(byte accessor)
    {
        if (!NetworkBaseInternal.IsConnected)
        {
            return default(T);
        }

        if (NetworkBaseInternal.RoomProperties.ContainsKey(accessor))
        {
            return (T)NetworkBaseInternal.RoomProperties[accessor];
        }

        Debug.LogWarning("Unable to find global property: " + accessor);
        return default(T);
    }

    /// <summary>
    /// Keys are expected to be in 0 to 255. Outside that range the error is only logged, and the
    /// byte cast still stores the value under the low byte, so 300 becomes 44.
    /// </summary>
    protected void SetGlobalProperty<T>(int accessor, T value)
    {
        if (accessor > 255 || accessor < 0)
        {
            Debug.LogError("Unable to set global property of " + accessor + " it is outside the range of byte");
        }

        SetGlobalProperty((byte)accessor, value);
    }

    protected void SetGlobalProperty<T>(byte accessor, T value)
    {
        // In local mode the value goes straight into the table, which is created on first use.
        // Otherwise it is sent as a single-entry update, and the local table is not written here.
        if (App.WorldManager.allowPlayerSearch)
        {
            if (NetworkBaseInternal.RoomProperties == null)
            {
                Debug.Log("Creating new room properties array...");
                NetworkBaseInternal.RoomProperties = new VariableHashtable();
            }

            NetworkBaseInternal.RoomProperties[accessor] = value;
            return;
        }

        NetworkBaseInternal.SetRoomProperty(new VariableHashtable
        {
            { accessor, value }
        });
    }

    protected T GetGlobalProperty<T>(string accessor)
    {
        if (!NetworkBaseInternal.IsConnected)
        {
            return default(T);
        }

        if (NetworkBaseInternal.RoomProperties.ContainsKey(accessor))
        {
            return (T)NetworkBaseInternal.RoomProperties[accessor];
        }

        // Unlike the byte overloads, a missing string key logs no warning.
        return default(T);
    }

    protected void SubscribeToGlobalPropertyUpdates()
    {
        // Locks the shared list and checks it first, so repeated calls register this script only
        // once.
        lock (NetworkBaseInternal.GlobalPropertyListeners)
        {
            if (!NetworkBaseInternal.GlobalPropertyListeners.Contains(this))
            {
                NetworkBaseInternal.GlobalPropertyListeners.Add(this);
            }
        }
    }

    protected void SubscribeToNetworkMessages()
    {
        lock (NetworkBaseInternal.GlobalMessageListeners)
        {
            if (!NetworkBaseInternal.GlobalMessageListeners.Contains(this))
            {
                NetworkBaseInternal.GlobalMessageListeners.Add(this);
            }
        }
    }

    public virtual void OnGlobalPropertyUpdate(IDictionary<object, object> updates)
    {
    }

    protected void SetGlobalProperty<T>(string accessor, T value)
    {
        if (App.WorldManager.allowPlayerSearch)
        {
            if (NetworkBaseInternal.RoomProperties == null)
            {
                Debug.Log("Creating new room properties array...");
                NetworkBaseInternal.RoomProperties = new VariableHashtable();
            }

            NetworkBaseInternal.RoomProperties[accessor] = value;
            return;
        }

        NetworkBaseInternal.SetRoomProperty(new VariableHashtable
        {
            { accessor, value }
        });
    }

    public T AddComponent<T>() where T : Component
    {
        return base.gameObject.AddComponent<T>();
    }

    public static T GetExtendedProperty<T>(uint avatarId, byte accessor)
    {
        return NetworkBaseInternal.GetExtendedAvatarProperty<T>(avatarId, accessor);
    }

    public static void SetExtendedProperty<T>(uint avatarId, byte accessor, T value)
    {
        NetworkBaseInternal.SetExtendedAvatarProperty(avatarId, accessor, value);
    }

    /// <summary>
    /// By default the message is reliable, not echoed to the sender and not persisted.
    /// </summary>
    protected void SendMessageToAllClients(string messagename, IDictionary<object, object> message, bool reliable = true,
        bool includeMyself = false, bool persistForUser = false)
    {
        NetworkBaseInternal.SendScriptMessage(messagename, message, reliable, includeMyself, persistForUser);
    }

    protected void SendMessageToAllClients(byte messagename, IDictionary<object, object> message,
        bool reliable = true, bool includeMyself = false, bool persistForUser = false)
    {
        NetworkBaseInternal.SendScriptMessage(messagename, message, reliable, includeMyself, persistForUser);
    }

    public virtual void OnRecieveMessage(byte messagecode, IDictionary<object, object> message)
    {
    }

    public virtual void OnRecieveMessage(string messagename, IDictionary<object, object> message)
    {
    }

    protected void SetCameraOverhead()
    {
        // Reuses the target from TakeCameraControls, with a higher and closer offset (8 up, 2 back
        // against 1.2 up, 6 back). After ReleaseCameraControls the target is null.
        CameraManager.SwitchToCamera(CameraType.FollowCam, _lastTrackingTarget, new Vector3(0f, 8f, -2f));
    }

    [Obsolete("Use new Cinemachine Camera Controls")]
    protected void SetCameraMoveSpeed(float speed)
    {
    }

    [Obsolete("Use new Cinemachine Camera Controls")]
    protected void SetCameraRotateSpeed(float speed)
    {
    }

    protected void DisableCamera()
    {
        // Freezes the avatar without touching the stored target or the focus.
        CameraManager.SwitchToCamera(CameraType.FixedCam, null, new Vector3());
        App.WorldManager.GetPlayerAvatar().Controller.CanMove = false;
    }

    protected void TakeCameraControls(Transform trackingTarget = null)
    {
        // Stored so SetCameraOverhead can follow the same target later.
        _lastTrackingTarget = trackingTarget;
        CameraManager.SwitchToCamera(CameraType.FollowCam, trackingTarget, new Vector3(0f, 1.2f, -6f));
        App.WorldManager.GetPlayerAvatar().Controller.CanMove = false;
        PostFXControllerBaseInternal.SetFocus(trackingTarget);
    }

    public static void SupressCamera(Transform t)
    {
        _suppressCamera = t;
    }

    public static void SupressCameraRelease()
    {
        _suppressCamera = null;
    }

    public static bool IsCameraSuppressed => _suppressCamera != null;

    protected void ReleaseCameraControls()
    {
        _lastTrackingTarget = null;
        CameraManager.SwitchToCamera(CameraType.PlayerCam, null, new Vector3());
        App.WorldManager.GetPlayerAvatar().Controller.CanMove = true;
        // Returns focus to the player; this throws through PlayerCharacter when there is no
        // avatar.
        PostFXControllerBaseInternal.SetFocus(PlayerCharacter.transform);
    }

    protected GameObject InstantiateSynchronised(GameObject master, Vector3 position, Quaternion rotation,
        IDictionary<object, object> startParameters = null, MessageChannel? channel = null)
    {
        MessageChannel obj;
        // Without a given channel, a new one is taken from the shared counter.
        if (!channel.HasValue)
        {
            obj = GetFreeMessageChannel();
        }
        else
        {
            obj = channel.Value;
        }

        var result = App.ObjectSpawner.InstantiateAt(master, position, rotation);
        if (result != null)
        {
            App.WorldManager.TrackSpawnedObject(result);
            // The spawned copy takes the master's name. When spawning returns null, nothing is
            // tracked and null is returned.
            result.name = master.name;
            App.WorldManager.TrackPlayerObject(obj.PlayerID, result);
            // Only components on the root object receive the channel and spawn parameters, not
            // those on its children.
            var synchronisedObjects = result.GetComponents<SynchronisedObjectBaseInternal>();
            foreach (var synchronisedObject in synchronisedObjects)
            {
                synchronisedObject.Channel = obj;
                synchronisedObject.SpawnParameters = startParameters;
            }
        }

        return result;
    }
}
