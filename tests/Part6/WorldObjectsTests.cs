/*
 * These tests build scene objects directly, call their Unity messages or click handlers by hand,
 * then step frames with PlayMode.Run or RunUntil and check the result. Frames are run after
 * objects are created and before events are fed, so the components have gone through their own
 * start-up first. Tests that need a server either log in through UIHost and wait for the session's
 * answer, or reset play mode so no earlier test's objects remain.
 */
using App;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// Scene objects run from their Unity messages and clicks: collectibles picked up by the player's own avatar, the
// renaming and regendering NPCs, the cutscene dialogue panel, the moving platform, the boat, timed objects, the camera arrow
// and the floating action tag.
[Collection("PlayMode")]
public class WorldObjectsTests
{
	/// <summary>
	/// Only avatar 7's object is registered as the player, so the touch from avatar 8 must add
	/// nothing. The coins of 100 and 500 then sum to 600. Afterwards both coins must test equal to
	/// null, which shows they were destroyed after their single pickup.
	/// </summary>
	[Fact]
	public void OwnAvatarCollectsEachCollectibleOnceIntoTheRaceScore()
	{
		PlayMode.Reset();
		var player = new GameObject("PlayerChar");
		player.AddComponent<AvatarComponentBaseInternal>().AvatarID = 7;
		player.AddComponent<CapsuleCollider>();
		// This is the only registration. The "Other" avatar is never registered, which is what
		// makes its touch a non-player one.
		WorldManager.RegisterPlayer(player);
		var other = new GameObject("Other");
		other.AddComponent<AvatarComponentBaseInternal>().AvatarID = 8;
		var race = new GameObject("race").AddComponent<CollectibleRaceCounterBaseInternal>();
		// Running frames first moves Time.time past its starting value, so the RaceStartTime
		// assertion shows the time set by StartRace rather than a default.
		PlayMode.Run(5);
		race.StartRace();
		Assert.Equal(Time.time, race.RaceStartTime);
		CounterCollectibleBaseInternal Coin(int value)
		{
			var coin = new GameObject("coin").AddComponent<CounterCollectibleBaseInternal>();
			coin.ScoreValue = value;
			coin.CounterObject = race;
			return coin;
		}
		CounterCollectibleBaseInternal small = Coin(100), big = Coin(500);
		PlayMode.Run(1);
		// The collider is added to the unregistered avatar at call time, so this touch comes from
		// a non-player object and the counter stays at 0.
		small.OnTriggerEnter(other.AddComponent<CapsuleCollider>());
		Assert.Equal(0, race.Counter.Value);
		small.OnTriggerEnter(player.GetComponent<Collider>());
		big.OnTriggerEnter(player.GetComponent<Collider>());
		// A frame has to pass because Unity destroys objects at the end of the frame, and the null
		// check below relies on Unity's overloaded == for destroyed objects.
		PlayMode.Run(1);
		Assert.Equal(600, race.Counter.Value);
		Assert.True(small == null && big == null);
	}

	/// <summary>
	/// The renamer's prompt comes prefilled with the current login name. Its confirm text quotes
	/// the 100G price, and the rename only shows once the session's user name changes.
	/// </summary>
	[Fact]
	public void RenamerNpcRenamesForGoldAfterPromptAndConfirm()
	{
		UIHost.LogIn();
		bool done = false;
		// Both the success and the error callback set done, so a failed login does not stall the
		// wait. The failure then surfaces in the later assertions.
		Session.LoginLastVisited(() => done = true, e => done = true, "renamer6", "secret", "lastvisited");
		PlayMode.RunUntil(() => done, 600);
		// A prompt window is instantiated and activated here so that the NPC's click has one for
		// FindObjectOfType to find.
		Object.Instantiate(UIHost.Make(typeof(PromptWinBaseInternal))).SetActive(true);
		var npc = new GameObject("npc").AddComponent<RenamerNPCBaseInternal>();
		PlayMode.Run(2);
		npc.GetComponent<ClickableBaseInternal>().InvokeClick();
		PromptWinBaseInternal prompt = Object.FindObjectOfType<PromptWinBaseInternal>();
		Assert.Equal("renamer6", prompt.PromptInput.text);
		prompt.PromptInput.text = "Renamed6";
		prompt.OKBtn_OnClick();
		Assert.Equal("Rename to Renamed6? This will cost 100G.", ConfirmWinBaseInternal.Instance.ContentText.text);
		ConfirmWinBaseInternal.Instance.OKBtn_OnClick();
		// The rename goes through the server, so the test waits up to 300 frames for
		// Session.UserName to change.
		PlayMode.RunUntil(() => Session.UserName == "Renamed6", 300);
		Assert.Equal("Renamed6", Session.UserName);
	}

	/// <summary>
	/// Each pass expects the gender opposite to the current one, so after two passes the avatar is
	/// back to its starting gender.
	/// </summary>
	[Fact]
	public void RegenderNpcSwitchesGenderAfterTwoConfirms()
	{
		UIHost.LogIn();
		bool done = false;
		Session.LoginLastVisited(() => done = true, e => done = true, "gender6", "secret", "lastvisited");
		PlayMode.RunUntil(() => done, 600);
		var npc = new GameObject("npc").AddComponent<RegenderNPC>();
		PlayMode.Run(2);
		for (int i = 0; i < 2; i++)
		{
			Gender gender = Session.AvatarGender == Gender.Male ? Gender.Female : Gender.Male;   // the other one of the avatar's
			npc.GetComponent<ClickableBaseInternal>().InvokeClick();
			Assert.Equal("Change your character gender to " + gender + "?", ConfirmWinBaseInternal.Instance.ContentText.text);
			ConfirmWinBaseInternal.Instance.OKBtn_OnClick();
			// The second question lowercases the name, so Female is shown as "female".
			Assert.Equal("Confirm change to " + gender.ToString().ToLower() + "?", ConfirmWinBaseInternal.Instance.ContentText.text);
			ConfirmWinBaseInternal.Instance.OKBtn_OnClick();
			PlayMode.RunUntil(() => Session.AvatarGender == gender, 300);
			Assert.Equal(gender, Session.AvatarGender);
		}
	}

	[Fact]
	public void DialoguePanelShowsTheLineAndContinues()
	{
		UIHost.LogIn();
		var panel = UIHost.Make(typeof(DialogueManagerBaseInternal));
		panel.SetActive(true);
		// SetupInstance is called only after the panel is made and activated. The next assertion
		// checks that Instance is this panel's component.
		DialogueManagerBaseInternal.SetupInstance();
		Assert.Same(panel.GetComponent<DialogueManagerBaseInternal>(), DialogueManagerBaseInternal.Instance);
		int continued = 0;
		DialogueManagerBaseInternal.Instance.Set("Guide", "Hello %PLAYER%!", true, () => continued++);
		// %PLAYER% is replaced by the logged-in name, and the speaker is wrapped in colour and
		// bold tags.
		Assert.Equal("<color=#B4FF00FF><b>Guide:</b></color> Hello tester!", DialogueManagerBaseInternal.Instance.Text.text);
		DialogueManagerBaseInternal.Instance.Continue.onClick.Invoke();
		Assert.Equal(1, continued);
		Assert.False(DialogueManagerBaseInternal.Instance.Continue.gameObject.activeSelf);
		DialogueManagerBaseInternal.Instance.Clear();
		Assert.False(DialogueManagerBaseInternal.Instance.Panel.activeSelf);
	}

	/// <summary>
	/// The crate has a kinematic Rigidbody and follows the platform from x 0 to 2. The post has no
	/// Rigidbody and stays at zero. After the exit, the crate stays at 2 when the platform moves to
	/// 5.
	/// </summary>
	[Fact]
	public void MovingPlatformCarriesRigidbodiesStandingOnIt()
	{
		PlayMode.Reset();
		var platform = new GameObject("platform").AddComponent<PlatformZoneBaseInternal>();
		var crate = new GameObject("crate").AddComponent<BoxCollider>();
		crate.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		var post = new GameObject("post").AddComponent<BoxCollider>();
		PlayMode.Run(2);
		platform.OnTriggerEnter(crate);
		platform.OnTriggerEnter(post);
		platform.transform.position = new Vector3(2, 0, 0);
		PlayMode.Run(1);
		Assert.Equal(new Vector3(2, 0, 0), crate.transform.position);
		Assert.Equal(Vector3.zero, post.transform.position);
		// Exiting must release the crate, or the platform's next move would carry it on to x 5.
		platform.OnTriggerExit(crate);
		platform.transform.position = new Vector3(5, 0, 0);
		PlayMode.Run(1);
		Assert.Equal(new Vector3(2, 0, 0), crate.transform.position);
	}

	[Fact]
	public void BoatDrivesForwardOnInputButNotInReverse()
	{
		PlayMode.Reset();
		var boat = new GameObject("boat");
		boat.AddComponent<Rigidbody>().useGravity = false;
		boat.AddComponent<BoatPhysicsBaseInternal>();
		Input.FeedAxis("Vertical", -1);
		PlayMode.Run(5);
		// A full reverse input over 5 frames leaves the forward velocity at exactly zero.
		Assert.Equal(0f, boat.GetComponent<Rigidbody>().velocity.z);
		Input.FeedAxis("Vertical", 1);
		PlayMode.Run(5);
		// The axis is set back to 0 before the check, without running a frame, so the velocity
		// being read is unchanged.
		Input.FeedAxis("Vertical", 0);
		Assert.True(boat.GetComponent<Rigidbody>().velocity.z > 1f);
	}

	[Fact]
	public void TimedObjectGoesAfterItsSecondsAndCallsBack()
	{
		PlayMode.Reset();
		var timed = new GameObject("effect").AddComponent<DestroyAfterSecondsBaseInternal>();
		bool ended = false;
		timed.Init(1, () => ended = true);
		float start = Time.time;
		// The wait is bounded at 600 frames. The next assertions then check both the callback and
		// the destruction, and that at least the one requested second of game time passed.
		PlayMode.RunUntil(() => timed == null, 600);
		Assert.True(ended && timed == null);
		Assert.True(Time.time - start >= 1f);
	}

	[Fact]
	public void CameraArrowRidesTheCameraAndPointsAtItsTarget()
	{
		PlayMode.Reset();
		new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
		// ResetCamera runs after the camera is tagged MainCamera, so CameraManager.MainCamera
		// picks up this camera.
		CameraManager.ResetCamera();
		var arrow = new GameObject("arrow", typeof(MeshRenderer)).AddComponent<CameraArrowBaseInternal>();
		arrow.Target = new GameObject("target").transform;
		arrow.Target.position = new Vector3(10, 0, 0);
		PlayMode.Run(2);
		Assert.Same(CameraManager.MainCamera.transform, arrow.transform.parent);
		Assert.False(arrow.GetComponent<Renderer>().enabled);
		arrow.Enable();
		Assert.True(arrow.GetComponent<Renderer>().enabled);
		Vector3 toTarget = (arrow.Target.position - arrow.transform.position).normalized;
		// A dot product above 0.999 between unit vectors means an angle under about 2.6 degrees,
		// since acos(0.999) is roughly 0.045 rad.
		Assert.True(Vector3.Dot(arrow.transform.forward, toTarget) > 0.999f);
	}

	[Fact]
	public void ActionTagShowsNearTheCameraAndGrowsOnHoverThenClicks()
	{
		PlayMode.Reset();
		var cam = new GameObject("Main Camera", typeof(Camera));
		UIBaseInternal.MainCamera = cam.GetComponent<Camera>();   // as the camera's UIBase sets it
		var prefab = new GameObject("Action Tag", typeof(MeshRenderer), typeof(SphereCollider), typeof(ActionTagBaseInternal));
		// The prefab is kept inactive, so the tag made from it stays inactive until OnClick is
		// set.
		prefab.SetActive(false);
		prefab.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
		Resources.Register("Prefabs/Action Tag", prefab);
		var tag = ActionTagBaseInternal.CreateTag().GetComponent<ActionTagBaseInternal>();
		int clicks = 0;
		tag.OnClick = () => clicks++;
		tag.gameObject.SetActive(true);
		tag.transform.position = new Vector3(0, 0, 20);
		PlayMode.Run(31);
		// At z 20 from the camera at the origin the tag stays hidden. At z 5 it shows at
		// NormalScale.
		Assert.False(tag.GetComponent<Renderer>().enabled);
		tag.transform.position = new Vector3(0, 0, 5);
		PlayMode.Run(31);
		Assert.True(tag.GetComponent<Renderer>().enabled);
		Assert.Equal(tag.NormalScale, tag.transform.localScale);
		tag.GetComponent<ClickableBaseInternal>().InvokeClick();
		// One frame after the click, both the handler count and the switch to HoverScale are
		// checked.
		PlayMode.Run(1);
		Assert.Equal(1, clicks);
		Assert.Equal(tag.HoverScale, tag.transform.localScale);
	}
}
