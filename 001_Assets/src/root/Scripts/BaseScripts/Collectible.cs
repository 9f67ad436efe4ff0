/*
 * Runs a subclass's collection action when a collider whose children include the executing agent's
 * own avatar enters the trigger. Other avatars and non-avatar colliders do nothing.
 */
using UnityEngine;

public abstract class Collectible
    : BaseScript
{
    #region Public

    public void OnTriggerEnter(Collider c)
    {
        var avatar = c.GetComponentInChildren<AvatarComponentBaseInternal>();
        if (avatar)
            {
            // If this is our avatar
            if (avatar.AvatarID == ExecutingAgent.AvatarID)
                {
                OnCollect();
                }
            }
    }

    #endregion

    #region Subclasses

    /// <summary>
    /// Called at most once per qualifying trigger entry.
    /// </summary>
    protected abstract void OnCollect();

    #endregion
}
