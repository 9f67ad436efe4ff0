/*
 * Swaps the main camera's post-processing profile for this preset's profile and restores the saved
 * one on teardown. While active, it can keep depth of field focused on a bone of the local player.
 * Setup has to run first so there is a saved profile to restore.
 */
using App;
using UnityEngine;
using UnityEngine.PostProcessing;

public class ScreenshotFilterBaseInternal : MonoBehaviour
{
	public PostProcessingProfile PostProfile;

	public bool AutoFocus;
	public HumanBodyBones FocusBone;
	public Texture2D Thumbnail;
	
	private PostProcessingProfile _original;

	public void Setup()
	{
		var behaviour = CameraManager.MainCamera.GetComponent<PostProcessingBehaviour>();
		_original = behaviour.profile;
		behaviour.profile = PostProfile;
	}

	public void Teardown()
	{
		if (CameraManager.MainCamera != null)
		{
			var behavior = CameraManager.MainCamera.GetComponent<PostProcessingBehaviour>();
			behavior.profile = _original;
		}
	}

	public void Update()
	{
		if (AutoFocus)
		{
			if (WorldManager.GetLocalEntityPlayer() != null)
			{
				var length = Vector3.Distance(WorldManager.GetLocalEntityPlayer().Animator.Animator.GetBoneTransform(FocusBone).position, CameraManager.MainCamera.transform.position);
				// The settings are fetched, changed and assigned back as a whole, and that
				// assignment is what hands the new focus distance to the profile.
				var dof = PostProfile.depthOfField.settings;
				dof.focusDistance = length;
				PostProfile.depthOfField.settings = dof;
			}
		}
	}
}
