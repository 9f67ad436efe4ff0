/*
 * Extension helpers that find, from any transform in an avatar hierarchy, the object that moves
 * the avatar and its loader component.
 */
using UnityEngine;

[AddComponentMenu("")]
public static class AvatarLoaderUtils
{
    /// <summary>
    /// Prefers any CharacterController under the root, then the loader, then the root itself.
    /// </summary>
    internal static Transform FindMovementRoot(this Transform origin)
    {
        var cc = origin.root.GetComponentInChildren<CharacterController>();
        if (cc != null) return cc.transform;

        var controller = origin.FindAvatarLoader();
        if (controller != null) return controller.transform;
        else return origin.transform.root;
    }

    /// <summary>
    /// Searches origin and its children first, then each ancestor in turn, returning null past the
    /// top.
    /// </summary>
    internal static AvatarLoaderBaseInternal FindAvatarLoader(this Transform origin)
    {
        var avatar = origin.GetComponentInChildren<AvatarLoaderBaseInternal>();
        var tmp = origin;
        if (avatar == null)
        {
            while (avatar == null)
            {
                if (tmp.transform.parent == null) return null;
                tmp = tmp.transform.parent;
                avatar = tmp.GetComponent<AvatarLoaderBaseInternal>();
            }
        }
        return avatar;
    }
}
