/*
 * Builds a player with Head and Hips bones, a main camera with its own post-processing profile,
 * and presets registered in Resources. It then picks each kind of preset through the photo window
 * and checks the effect. Showing the window again at the end is expected to undo all of them.
 */
using System.Linq;
using App;
using Cinemachine;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.StandIn;
using Xunit;

// The photo window's pickers (UIManager.PhotoWin): a pick sets up a shot, filter, overlay or pose; picking it again or
// clearing tears it down.
[Collection("PlayMode")]
public class ScreenshotPickTests
{
	/// <summary>
	/// The object is named after the last path segment, so "Filters/Soft" gives an object named
	/// Soft registered at Screenshot/Filters/Soft.
	/// </summary>
	static GameObject Preset(string path, System.Type type)
	{
		var go = new GameObject(path.Split('/').Last(), type);
		Resources.Register("Screenshot/" + path, go);
		return go;
	}

	/// <summary>
	/// Clicks the first active picker item whose label equals name. First throws if no such item is
	/// open.
	/// </summary>
	static void Pick(System.Action openPicker, string name)
	{
		openPicker();
		Object.FindObjectsOfType<SnapshotPickerItemBaseInternal>().First(i => i.gameObject.activeInHierarchy && i.Name?.text == name).OnClick();
	}

	[Fact]
	public void PickingPresetsFramesFocusesDecoratesAndPosesThePlayerThenClearingRestores()
	{
		UIHost.LogIn();
		var player = new GameObject("PlayerChar");
		player.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController();
		var driver = player.AddComponent<AvatarAnimatorBaseInternal>();
		driver.InitialiseOnStartup = true;
		player.AddComponent<AvatarComponentBaseInternal>().Animator = driver;
		var head = new GameObject("Head").transform;
		head.SetParent(player.transform);
		head.position = new Vector3(0, 2, 0);
		var hips = new GameObject("Hips").transform;
		hips.SetParent(player.transform);
		WorldManager.RegisterPlayer(player);
		CameraManager.MainCamera = new GameObject("Main Camera").AddComponent<Camera>();
		// With the head at (0, 2, 0) and the camera at (0, 2, -6), the distance is 6, which is the
		// focus distance expected after auto-focus on the head.
		CameraManager.MainCamera.transform.position = new Vector3(0, 2, -6);
		var original = ScriptableObject.CreateInstance<PostProcessingProfile>();
		CameraManager.MainCamera.gameObject.AddComponent<PostProcessingBehaviour>().profile = original;

		Preset("Composers/Close-up", typeof(ScreenshotComposerBaseInternal)).AddComponent<CinemachineVirtualCamera>();
		var soft = Preset("Filters/Soft", typeof(ScreenshotFilterBaseInternal)).GetComponent<ScreenshotFilterBaseInternal>();
		soft.PostProfile = ScriptableObject.CreateInstance<PostProcessingProfile>();
		soft.AutoFocus = true; soft.FocusBone = HumanBodyBones.Head;
		var frame = Preset("Layers/Hat", typeof(ScreenshotLayerBaseInternal)).GetComponent<ScreenshotLayerBaseInternal>();
		var hat = new GameObject("HatElement").AddComponent<ScreenshotLayerElementBaseInternal>();
		hat.transform.SetParent(frame.transform);
		// Expected world position is the head at (0, 2, 0) plus the up offset: (0, 3, 0).
		hat.Mode = ScreenshotLayerElementBaseInternal.AttachPoint.PlayerBone; hat.PlayerBone = HumanBodyBones.Head; hat.LocalOffset = Vector3.up;
		var wave = new AnimationClip { name = "Wave" };
		Preset("Poses/Wave", typeof(ScreenshotPoseBaseInternal)).GetComponent<ScreenshotPoseBaseInternal>().Clip = wave;
		Preset("Composers/Wide", typeof(ScreenshotComposerBaseInternal)).AddComponent<CinemachineVirtualCamera>();

		var win = UIManager.PhotoWin;
		win.Show();
		PlayMode.Run(3);
		Pick(win.OnCompositionButton, "Close-up");
		var shot = Object.FindObjectsOfType<CinemachineVirtualCamera>().Single(c => c.name == "Close-up(Clone)");
		// The close-up's clone is expected to follow the hips, look at the head and take priority
		// 10000.
		Assert.Equal((hips, head, 10000), (shot.Follow, shot.LookAt, shot.Priority));
		// Picking another composer removes the first one's clone once a frame has passed.
		Pick(win.OnCompositionButton, "Wide");
		PlayMode.Frame();
		Assert.Null(GameObject.Find("Close-up(Clone)"));

		Pick(win.OnFilterButton, "Soft");
		PlayMode.Run(2);
		var behaviour = CameraManager.MainCamera.GetComponent<PostProcessingBehaviour>();
		Assert.Same(soft.PostProfile, behaviour.profile);
		Assert.Equal((6f, 50f), (soft.PostProfile.depthOfField.settings.focusDistance, soft.PostProfile.depthOfField.settings.focalLength));

		Pick(win.OnLayerButton, "Hat");
		var copy = head.GetComponentsInChildren<ScreenshotLayerElementBaseInternal>().Single();
		Assert.Equal(new Vector3(0, 3, 0), copy.transform.position);

		Pick(win.OnPoseButton, "Wave");
		// The pose is expected to install an override controller with the Wave clip in its
		// "Custom" slot.
		Assert.Same(wave, player.GetComponent<Animator>().runtimeAnimatorController is AnimatorOverrideController o ? o["Custom"] : null);

		// Showing the window again restores the original profile and removes the layer copies and
		// the composer clone.
		win.Show();
		PlayMode.Frame();
		Assert.Same(original, behaviour.profile);
		Assert.Empty(head.GetComponentsInChildren<ScreenshotLayerElementBaseInternal>());
		Assert.Null(GameObject.Find("Wide(Clone)"));
	}
}
