/*
 * Swaps avatar animation clips while a collider is inside this trigger. On enter it finds the
 * avatar component anywhere under the collider's root and, if that object also has an avatar
 * animator, replaces the walking, WalkFwd and gender-specific idle animations with whichever clips
 * are assigned. On exit it restores the same names, again only for assigned clips. The collider
 * list stops repeated enter or exit events from replacing or restoring twice.
 */
using UnityEngine;

using System.Collections.Generic;
using App;

[AddComponentMenu("")]
public class SubstituteAnimationZoneBaseInternal : MonoBehaviour
{
    public AnimationClip WalkMale;
    public AnimationClip WalkFemale;
    public AnimationClip RunMale;
    public AnimationClip RunFemale;
    public AnimationClip Idle;

    readonly List<Collider> _currentColliders = new List<Collider>();
    
    public void OnTriggerEnter(Collider c)
    {
        // A collider already tracked is ignored, so a second enter event does not stack
        // replacements.
        if (!_currentColliders.Contains(c))
        {
            _currentColliders.Add(c);

            // Searching from the root lets a collider on any child of the avatar hierarchy reach
            // its avatar component.
            var ac = c.transform.root.GetComponentInChildren<AvatarComponentBaseInternal>();
            if (ac != null)
            {
                if (ac.GetComponent<AvatarAnimatorBaseInternal>() != null)
                {
                    var aa = ac.GetComponent<AvatarAnimatorBaseInternal>();

                    if (WalkFemale != null)
                    {
                        aa.ReplaceAnimation("walking", WalkFemale);
                    }
                    if (WalkMale != null)
                    {
                        aa.ReplaceAnimation("WalkFwd", WalkMale);
                    }
                    if (Idle != null)
                    {
                        string[] idles = AnimationNames.GetIdlesForGender(ac.Gender);
                        foreach (string elem in idles)
                        {
                            aa.ReplaceAnimation(elem, Idle);
                        }
                    }
                }
            }

        }
    }

    public void OnTriggerExit(Collider c)
    {
        if (_currentColliders.Contains(c))
        {
            var success = _currentColliders.Remove(c);

            var ac = c.transform.root.GetComponentInChildren<AvatarComponentBaseInternal>();
            if (ac != null)
            {
                if (ac.GetComponent<AvatarAnimatorBaseInternal>() != null)
                {
                    var aa = ac.GetComponent<AvatarAnimatorBaseInternal>();

                    if (WalkFemale != null)
                    {
                        aa.RestoreAnimation("walking");
                    }
                    if (WalkMale != null)
                    {
                        aa.RestoreAnimation("WalkFwd");
                    }
                    if (Idle != null)
                    {
                        // The idle names come from the gender at exit time, so they match the
                        // replaced set only if the gender has not changed.
                        string[] idles = AnimationNames.GetIdlesForGender(ac.Gender);
                        foreach (string elem in idles)
                        {
                            aa.RestoreAnimation(elem);
                        }
                    }
                }
            }


        }
    }
    /// <summary>
    /// Destroyed colliders compare equal to null in Unity and are dropped here without any restore
    /// calls.
    /// </summary>
    public void Update()
    {
        // once-per-frame safeguard incase someone's removed a collider (ie deferred disconnection)
        int removedCount = _currentColliders.RemoveAll(delegate(Collider c) { return c == null; });
    }
}
