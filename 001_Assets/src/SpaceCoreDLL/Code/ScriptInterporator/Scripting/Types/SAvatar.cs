/*
 * Exposes one avatar component to scripts by forwarding its properties and actions, converting
 * script types such as SVector, SQuaternion and SResource into Unity types on the way in. Attach,
 * detach and every teleport act only when avatar.IsMine is true. Outfit calls act only when
 * PlatformChecks.IsPremiumGrid() is true. Refused attach, detach, outfit and animation calls go to
 * ScriptingRuntimeBaseInternal.ReportFault, while refused teleports do nothing. SetIKGoal and
 * ClearIKGoal share one lazily found IK component. Bones, the root object and the skeleton are
 * returned as new SGameObject wrappers bound to the same script.
 */
using System;
using System.Linq;
using App;
using TeldeVik.Scripting.Scene;
using UnityEngine;

namespace TeldeVik.Scripting.Types
{
    public class SAvatar
    {
        private readonly AvatarComponentBaseInternal avatar;
        private readonly SScript script;
        /// <summary>
        /// Cached IK component on the skeleton. It stays null until the first SetIKGoal or
        /// ClearIKGoal call, which finds the component or adds it.
        /// </summary>
        private AvatarIKMultiTask _AvatarIKMultiTask;

        internal SAvatar(AvatarComponentBaseInternal avatar, SScript script)
        {
            this.avatar = avatar;
            this.script = script;
        }

        public string Username { get { return avatar.Username; } }
        public string Title { get { return avatar.Title; } }
        public long ID { get { return avatar.AvatarID; } }
        public bool IsAttached { get { return avatar.IsAttached; } }

        public float MovementSpeed
        {
            get { return avatar.Controller.MovementSpeedMultiplier; }
            set { avatar.Controller.MovementSpeedMultiplier = value; }
        }

        public void AttachTo(SGameObject target)
        {
            // Only the local player's avatar may be attached; for any other avatar the request is
            // reported and ignored.
            if (avatar.IsMine)
                avatar.AttachTo(target.Target.transform);
            else
                ScriptingRuntimeBaseInternal.ReportFault(
                    "Attempting to attach avatar which is not the player, ignoring.", false, null);
        }

        public void LoadOutfit(int outfitID)
        {
            // On a grid where IsPremiumGrid is false, the call is reported and returns before the
            // appearance is touched.
            if (!PlatformChecks.IsPremiumGrid())
            {
                ScriptingRuntimeBaseInternal.ReportFault("This function will only operate on a white-label grid.", false, null);
                return;
            }
            avatar.Appearance.LoadPlayerOutfit(outfitID, null, true, true);
        }

        public void ResetOutfit()
        {
            if (!PlatformChecks.IsPremiumGrid())
            {
                ScriptingRuntimeBaseInternal.ReportFault("This function will only operate on a white-label grid.", false, null);
                return;
            }
            // Reloads from Session.AvatarID, the session's avatar, rather than this wrapper's ID.
            avatar.Appearance.LoadAvatar(Session.AvatarID, (Action)null, true);
        }

        public void Detach()
        {
            if (avatar.IsMine)
                avatar.Detach();
            else
                ScriptingRuntimeBaseInternal.ReportFault(
                    "Attempting to dettach avatar which is not the player, ignoring.", false, null);
        }

        public bool Loaded
        {
            // A missing Appearance counts as not loaded instead of throwing.
            get { return avatar.Appearance != null ? avatar.Appearance.Loaded : false; }
        }

        public SGameObject FindBone(string bone)
        {
            // Parsing ignores case, so "lefthand" gives HumanBodyBones.LeftHand; a name that
            // matches no member makes Enum.Parse throw.
            HumanBodyBones enumValue = (HumanBodyBones) Enum.Parse(typeof(HumanBodyBones), bone, true);
            Transform boneTransform = avatar.Animator.Animator.GetBoneTransform(enumValue);

            // A bone the rig does not map gives a null transform, which is passed back to the
            // script as null.
            if (boneTransform == null)
                return null;
            return new SGameObject(boneTransform.gameObject, script);
        }

        public void Teleport(string landmarkName)
        {
            // Landmark names must match exactly, including case. If no landmark matches, or the
            // avatar is not the player's, nothing happens and no fault is reported.
            var landmark = WorldManager.Landmarks.FirstOrDefault(l => l.Name == landmarkName);
            if (landmark != null) {
                // The move goes through WorldManager.GetPlayerAvatar() rather than this wrapper.
                // The IsMine check ensures the two refer to the same avatar.
                if (avatar.IsMine)
                    WorldManager.GetPlayerAvatar().TeleportTo(landmark.PositionWithRadius, landmark.Rotation);
            }
        }

        //
        // Summary:
        //     Teleport the player to a position in the current region.
        public void Teleport(SVector position)
        {
            // With no rotation given, the player is placed with Quaternion.identity.
            if (avatar.IsMine)
                WorldManager.GetPlayerAvatar().TeleportTo(position.ToUnityVector(), Quaternion.identity);
        }

        //
        // Summary:
        //     Teleport the player to a position and orientation in the current region.
        public void Teleport(SVector position, SQuaternion rotation)
        {
            if (avatar.IsMine)
                WorldManager.GetPlayerAvatar().TeleportTo(position.ToUnityVector(), rotation.ToUnityQuaternion());
        }

        //
        // Summary:
        //     Teleport the player to a position and orientation in a region.
        public void Teleport(int region, SVector position, SQuaternion rotation)
        {
            if (avatar.IsMine)
                WorldManager.GetPlayerAvatar().TeleportTo(region, position.ToUnityVector(), rotation.ToUnityQuaternion());
        }

        //
        // Summary:
        //     Teleport the player to a region landing point
        public void Teleport(int region)
        {
            // This overload loads the region through WorldManager.LoadRegion instead of calling
            // TeleportTo.
            if (avatar.IsMine)
                WorldManager.LoadRegion(region, 0, false);
        }

        public void SetIKGoal(string goal, bool positionGoal, float positionStrength, SVector positionTarget, bool rotationGoal, float rotationStrength, SQuaternion rotationTarget)
        {
            // This lookup reads avatar.Appearance.Skeleton directly, so Appearance and Skeleton
            // must already exist when it runs.
            if (_AvatarIKMultiTask == null)
            {
                _AvatarIKMultiTask = avatar.Appearance.Skeleton.GetComponent<AvatarIKMultiTask>();
                if (_AvatarIKMultiTask == null)
                {
                    _AvatarIKMultiTask = avatar.Appearance.Skeleton.gameObject.AddComponent<AvatarIKMultiTask>();
                }
            }
            // Each call builds a new IKGoal from the arguments and passes it under the goal name,
            // with vector and quaternion converted to Unity types.
            if (_AvatarIKMultiTask != null)
                _AvatarIKMultiTask.SetIKGoal(goal, new IKGoal()
                {
                    PositionTarget = positionTarget.ToUnityVector(),
                    PositionGoal = positionGoal,
                    PositionStrength = positionStrength,
                    RotationGoal = rotationGoal,
                    RotationStrength = rotationStrength,
                    RotationTarget = rotationTarget.ToUnityQuaternion()
                });
        }

        public void ClearIKGoal(string goal)
        {

            if (_AvatarIKMultiTask == null)
            {
                _AvatarIKMultiTask = avatar.Appearance.Skeleton.GetComponent<AvatarIKMultiTask>();
                if (_AvatarIKMultiTask == null)
                {
                    // When the component has only just been added, the method returns without
                    // calling ClearIKGoal on it.
                    _AvatarIKMultiTask = avatar.Appearance.Skeleton.gameObject.AddComponent<AvatarIKMultiTask>();
                    return;
                }
            }
            if (_AvatarIKMultiTask != null)
                _AvatarIKMultiTask.ClearIKGoal(goal);
        }

        public void PlayCustomAnimation(SResource animationClip)
        {
            // Only an AnimationClip resource is played; any other object is reported and skipped.
            if (animationClip.Object is AnimationClip)
                avatar.PlayAnimation(animationClip.Object as AnimationClip);
            else
                ScriptingRuntimeBaseInternal.ReportFault("Unable to play custom animation, supplied item is not a animation clip", false, null);
        }

        public void StopCustomAnimation()
       {
            // Resets the avatar's animation every time, whether or not a custom clip was started.
            avatar.ResetAnimation();
        }

        public SGameObject GameObject
        {
            // Each read creates a new wrapper, so two reads give distinct SGameObject instances.
            get { return avatar == null ? null : new SGameObject(avatar.gameObject, script); }
        }

        public SGameObject Skeleton
        {
            get
            {
                // Returns null when the avatar, its Appearance or its Skeleton is missing, instead
                // of throwing.
                if (avatar != null && avatar.Appearance != null && avatar.Appearance.Skeleton != null)
                {
                    return new SGameObject(avatar.Appearance.Skeleton, script);
                }

                return null;
            }
        }
    }
}
