/*
 * Plays this preset's clip on the local player during Setup and resets the player's animation in
 * Teardown. Both do nothing when no local player exists.
 */
using App;
using UnityEngine;

public class ScreenshotPoseBaseInternal : MonoBehaviour
{
    [Comment("Make sure this clip is Humanoid and looped!")]
    public AnimationClip Clip;

    [Tooltip("Should this suspend normal animation sequences, such as facial blinking, and others.")]
    public bool SuspendNormalAnimation;

    public Texture2D Thumbnail;

    internal void Setup()
    {
        if (WorldManager.GetLocalEntityPlayer() != null)
        {
            WorldManager.GetLocalEntityPlayer().PlayAnimation(Clip);
        }
    }

    internal void Teardown()
    {
        if (WorldManager.GetLocalEntityPlayer() != null)
        {
            WorldManager.GetLocalEntityPlayer().ResetAnimation();
        }
    }
}
