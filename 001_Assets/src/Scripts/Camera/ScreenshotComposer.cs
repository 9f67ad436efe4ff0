/*
 * Copies its own preset object into the scene and points the copy's Cinemachine virtual camera at
 * bones of the local player's humanoid animator. Teardown destroys that copy. Setup must run
 * first, because only Setup fills the reference that Teardown destroys.
 */
using App;
using Cinemachine;
using UnityEngine;

public class ScreenshotComposerBaseInternal : MonoBehaviour {
    public enum ComposerMode
    {
        Simple
    }
    public ComposerMode Mode;
    
    /// <summary>
    /// ScreenshotManager.Preload sorts the loaded composers by this value, highest first.
    /// </summary>
    [HideInInspector]
    public int Priority = 1;

    [HideInInspector]
    public Texture2D BuiltInIcon = null;
    public Texture2D Thumbnail { get { return BuiltInIcon; } }

    [Header("Simple Mode")]
    public HumanBodyBones PrimaryFollowBone;
    public HumanBodyBones PrimaryFocusBone = HumanBodyBones.Head;

    private GameObject _instance;
    
    public void Setup()
    {
        // The clone, not this preset, is what gets configured here and destroyed later.
        _instance = Instantiate<GameObject>(gameObject);
        var virtCamera = _instance.GetComponent<CinemachineVirtualCamera>();
        if (virtCamera != null)
        {
            if (Mode == ComposerMode.Simple)
            {
                virtCamera.Follow = WorldManager.GetLocalEntityPlayer().Animator.Animator.GetBoneTransform(PrimaryFollowBone);
                virtCamera.LookAt = WorldManager.GetLocalEntityPlayer().Animator.Animator.GetBoneTransform(PrimaryFocusBone);
                // A priority far above usual values makes this camera win Cinemachine's choice of
                // live virtual camera.
                virtCamera.Priority = 10000;
            }
        }
        else
        {
            Debug.LogError("Screenshot Composer is missing CineMachineVirtualCamera");
        }
    }

    public void Teardown()
    {
        if (_instance != null)
        {
            Destroy(_instance);
        }
    }
}
