/*
 * Seats avatars on furniture that has per-gender sitting slots, and keeps sitting in step across
 * clients with network messages. A local sit takes the first free slot of the avatar's gender,
 * parents the avatar's root to the seat, freezes movement, plays the slot's clip and broadcasts
 * sit_furniture with the slot index; other clients replay it with the two-argument Sit. UnSit
 * frees the slot and restores the avatar; for the local avatar it also returns control and
 * broadcasts unsit_furniture. A static field records the one seat the local player occupies.
 */
using System.Collections.Generic;
using App;
using UnityEngine;

/// <summary>
/// One sitting slot: clip, allowed gender, pose offset and Euler rotation relative to the seat, and
/// its current occupant.
/// </summary>
[System.Serializable]
public class SeatAnimationData
{
    public AnimationClip Clip;

    public Gender Gender;

    public Vector3 AvatarOffset;

    // How much to rotate the avatar
    public Vector3 AvatarRotation;

    /// <summary>
    /// Null while the slot is free; set by both Sit overloads and cleared by UnSit.
    /// </summary>
    internal AvatarComponentBaseInternal UsingAvatar;
}

[AddComponentMenu("")] 
[RequireComponent(typeof(ClickableBaseInternal))]
public class Seat
    : BaseScript
{
    public string UniqueSeatName;

    public bool ResetRotationOnUnsit;

    public SeatAnimationData[] SeatPositions;

    /// <summary>
    /// Static, so it is shared by every seat: the seat the local avatar sits on, or null.
    /// </summary>
    private static Seat _currentlySeatedOn;

    /// <summary>
    /// Avatars seated here, keyed by avatar ID, kept alongside each slot's UsingAvatar.
    /// </summary>
    protected readonly Dictionary<uint, AvatarComponentBaseInternal> Players = new Dictionary<uint, AvatarComponentBaseInternal>();

    public Seat()
        {
        }

    /// <summary>
    /// Awake this instance.
    /// </summary>
    public virtual void Awake()
    {
        // Registers for network messages in Awake, before Start runs.
        SubscribeToNetworkMessages();
    }

    public void Start()
    {
        var c = GetComponent<ClickableBaseInternal>();
        if (c == null)
        {
            c = gameObject.AddComponent<ClickableBaseInternal>();
        }
        Destroy(this);
        Destroy(c);
    }

    #region Private

    /// <summary>
    /// Function called when an avatar clicks to sit
    /// </summary>
    private void OnClickToSit()
    {
        // Clicking toggles: a local avatar already seated here stands up, otherwise it tries to
        // sit.
        if (Players.ContainsValue(WorldManager.GetLocalAvatar()))
        {
            UnSit(WorldManager.GetLocalAvatar());
        }
        else
        {
            // Check that the avatar can actually sit here - is there a seat that is not taken of the right gender
            Sit(WorldManager.GetLocalAvatar());
        }
    }

    private void Sit(AvatarComponentBaseInternal avatar)
    {
        // Already seated here returns silently; seated elsewhere shows a notice first.
        if (_currentlySeatedOn != null)
        {
            // We are already seated on something else, tell player to stop sitting on that first and leave
            if (_currentlySeatedOn != this)
            {
                HintManager.ShowNotice("Sitting Down","You are already seated - click 'Stand Up' before sitting on something else", Constants.NoticeType.Info);
            }
            return;
        }
        for (int i = 0; i < SeatPositions.Length; i++)
        {
            SeatAnimationData sit = SeatPositions[i];
            // The first free slot whose gender matches wins; if none matches, nothing happens.
            if (sit.UsingAvatar == null && sit.Gender == avatar.Gender)
            {
                // A slot without a clip aborts the whole sit before any state changes, rather than
                // trying later slots.
                if (sit.Clip == null)
                {
					Debug.LogWarning("Missing Animation on " +  this.name);
                    return;
                }
                Players.Add(avatar.AvatarID, avatar);

                Transform root = GetAvatarTransformRoot(avatar);

                // The controller is disabled while seated, and UnSit enables it again.
                var cc = root.GetComponentInChildren<CharacterController>();
                if (cc != null)
                {
                    cc.enabled = false;
                }
                // The local avatar's controller and animator are used; this overload is only
                // reached from the click path, which passes the local avatar.
                WorldManager.GetLocalAvatar().Controller.CanMove = false;

                // ClampForever holds the clip's last frame, so the seated pose stays after the
                // clip ends.
                sit.Clip.wrapMode = WrapMode.ClampForever;

                float animationDuration = WorldManager.GetLocalAvatar().Animator.PlayAnimation(sit.Clip);

                // put the seat parent
                root.parent = transform;
                root.localPosition = sit.AvatarOffset;
                root.localRotation = Quaternion.Euler(sit.AvatarRotation);

                sit.UsingAvatar = avatar;

                _currentlySeatedOn = this;
                
                CameraManager.SwitchToCamera(CameraType.AvatarCam);

                UIBaseInternal.SetActivityButton(ValviVik.Teldevik.Utility.Translation.Get("ButtonStandUp"), () => UnSit(avatar));
                
                // Keys: 0 is the seat name, 1 the avatar ID as an int, 2 the slot index;
                // OnRecieveMessage reads the same keys.
                VariableHashtable message = new VariableHashtable
                {
                    { 0, UniqueSeatName },
                    {1, (int) avatar.AvatarID},
                    {2, i}
                };

                // Offline the local sit still happens; only the broadcast is skipped.
                if (NetworkBaseInternal.IsConnected)
                    this.SendMessageToAllClients("sit_furniture", message);

                break;
            }
        }
    }

    /// <summary>
    /// Remote side of a sit: uses the exact slot the sender chose, ignores bad indices and avatars
    /// already seated here, and does not check the slot's gender or occupancy. No camera, UI or
    /// broadcast work happens here.
    /// </summary>
    private void Sit(AvatarComponentBaseInternal avatar, int seatIndex)
    {
        if (SeatPositions == null || seatIndex < 0 || seatIndex >= SeatPositions.Length)
        {
            return;
        }

        if (Players.ContainsKey(avatar.AvatarID))
        {
            return;
        }

        SeatAnimationData sit = SeatPositions[seatIndex];

        Players.Add(avatar.AvatarID, avatar);

        Transform root = GetAvatarTransformRoot(avatar);

        // put the seat parent
        root.parent = transform;
        root.localPosition = sit.AvatarOffset;
        root.localRotation = Quaternion.Euler(sit.AvatarRotation);

        var cc = root.GetComponentInChildren<CharacterController>();
        if (cc != null)
        {
            cc.enabled = false;
        }

        // The remote avatar's own animator plays the clip; without one the avatar is only
        // positioned.
        var aac = root.GetComponentInChildren<AvatarAnimatorBaseInternal>();
        if (aac != null)
        {
            sit.Clip.wrapMode = WrapMode.ClampForever;

            float animationDuration = aac.PlayAnimation(sit.Clip);
        }
        

        sit.UsingAvatar = avatar;
    }

    /// <summary>
    /// Called when an avatar leaves a seat
    /// </summary>
    /// <param name="avatar">The avatar that triggered the leave</param>
    private void UnSit(AvatarComponentBaseInternal avatar)
    {
        // Frees only the first slot held by this avatar.
        foreach (SeatAnimationData sit in SeatPositions)
        {
            if (sit.UsingAvatar == avatar)
            {
                sit.UsingAvatar = null;
                break;
            }
        }

        // False when the avatar was not seated here; the restore steps below run anyway.
        bool removed = Players.Remove(avatar.AvatarID);

        Transform root = GetAvatarTransformRoot(avatar);

        // unparent
        root.parent = null;
        // After unparenting, the world position stays where the seat put it, and only the rotation
        // is reset to identity.
        root.localRotation = Quaternion.identity;

        var cc = root.GetComponentInChildren<CharacterController>();
        if (cc != null)
        {
            cc.enabled = true;
        }

        // Searched from the avatar's own transform, not from the root used for parenting.
        var aac = avatar.transform.GetComponentInChildren<AvatarAnimatorBaseInternal>();
        if (aac != null)
        {
            aac.ForceIdle();
        }

        // Only the local avatar clears the static seat, regains movement and the button, and
        // broadcasts, so handling a remote unsit sends nothing back.
        if (avatar == WorldManager.GetLocalAvatar())
        {
            // This is me, return control
            _currentlySeatedOn = null;

            UIBaseInternal.ClearActivityButton(ValviVik.Teldevik.Utility.Translation.Get("ButtonStandUp"));

            WorldManager.GetLocalAvatar().Controller.CanMove = true;

            if (ResetRotationOnUnsit)
            {
                // This resets the avatar's own transform; for players the root was already reset
                // above.
                WorldManager.GetLocalAvatar().transform.rotation = Quaternion.identity;
            }
            VariableHashtable message = new VariableHashtable
            {
                { 0, UniqueSeatName },
                { 1, (int) avatar.AvatarID }
            };

            if (NetworkBaseInternal.IsConnected)
                this.SendMessageToAllClients("unsit_furniture", message);
        }
    }
    #endregion

    /// <returns>The avatar transform root.</returns>
    /// <param name="avatar">Avatar.</param>
    private static Transform GetAvatarTransformRoot(AvatarComponentBaseInternal avatar)
    {
        // Player avatars are moved by their parent transform, all others by their own transform.
        Transform root;
        if (avatar.Player)
        {
            root = avatar.transform.parent;
        }
        else
        {
            root = avatar.transform;
        }
        return root;
    }

    /// <summary>
    /// Acts only on messages naming this seat's UniqueSeatName and a known avatar ID, so seats
    /// sharing a name would all react. The ID arrives boxed as an int and is cast back with
    /// (uint)(int), so the sender must send an int. For sit_furniture, key 2 must be an int slot
    /// index.
    /// </summary>
    public override void OnRecieveMessage(string messagename, IDictionary<object, object> message)
    {
        // Only listen for remote avatar messages about sitting down - my own I handle by myself
        if (messagename == "sit_furniture")
        {
            if ((string)message[(0)] == UniqueSeatName)
            {
                if (WorldManager.avatarComponents.ContainsKey((uint)((int)message[(1)])))
                {
                    var o = WorldManager.avatarComponents[(uint)((int) message[(1)])];

                    if (o != WorldManager.GetLocalAvatar())
                    {
                        Sit(o, (int)message[(2)]);
                    }
                }
            }
        }
        if (messagename == "unsit_furniture")
        {
            if ((string)message[(0)] == UniqueSeatName)
            {
                if (WorldManager.avatarComponents.ContainsKey((uint)((int)message[(1)])))
                {
                    var o = WorldManager.avatarComponents[(uint)((int)message[(1)])];

                    if (o != WorldManager.GetLocalAvatar())
                    {
                        UnSit(o);
                    }
                }
            }
        }
    }
}
