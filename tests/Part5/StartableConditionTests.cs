/*
 * Drives each quest-step condition through play-mode frames and reads the nullable outcome its
 * StartRunning callback delivers: null while the step is still pending, true on success, false on
 * failure. Each test signs in through a host helper and builds the step on a fresh GameObject. It
 * then fires the event the step waits for (chat, friend accept, portal, inventory, badge, jukebox,
 * gesture) and polls the outcome with PlayMode.Run or RunUntil. Start and LogInAs are the shared
 * helpers: one hands back a reader for the outcome, the other swaps the signed-in account partway
 * through a test.
 */
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The quest step conditions, started as a quest step starts them (StartRunning) and ended by what the player does.
[Collection("PlayMode")]
public class StartableConditionTests
{
	/// <summary>
	/// Returns a reader, not the value, because a step may call back frames later. The closure
	/// shares result with the callback, so each call of the returned function sees the latest
	/// outcome, and it stays null until the step reports.
	/// </summary>
	static System.Func<bool?> Start(Startable step)
	{
		bool? result = null;
		step.StartRunning(ok => result = ok);
		return () => result;
	}

	/// <summary>
	/// Both the success and the error callback set done, so a failed login also ends the wait. The
	/// wait is capped at 300 frames.
	/// </summary>
	static void LogInAs(string user, string password)
	{
		bool done = false;
		Session.LoginLastVisited(() => done = true, e => done = true, user, password, "lastvisited");
		PlayMode.RunUntil(() => done, 300);
	}

	[Fact]
	public void ChatSucceedsOnlyOnAMessageOfThePlayerWithTheKeyword()
	{
		UIHost.LogIn();
		var step = new GameObject("Chat").AddComponent<StartableChatBaseInternal>();
		step.Keyword = "treasure";
		var result = Start(step);
		// Neither message ends the step. The first comes from the player but lacks the keyword,
		// and the second has the keyword but comes from another sender.
		FabricMessenger.ReceiveGroupChat("7", Session.UserName, "hello", "");
		FabricMessenger.ReceiveGroupChat("7", "someone", "a treasure!", "");
		Assert.Null(result());
		// The keyword is treasure and the message says TREASURE, so the match must ignore case.
		FabricMessenger.ReceiveGroupChat("7", Session.UserName, "I found the TREASURE", "");
		Assert.True(result());
	}

	[Fact]
	public void AcceptingAFriendRequestEndsTheFriendAndFriendAcceptSteps()
	{
		UIHost.LogIn();
		var accept = Start(new GameObject("Accept").AddComponent<StartableFriendAcceptBaseInternal>());
		var friend = Start(new GameObject("Friend").AddComponent<StartableFriendBaseInternal>());
		// Thirty frames with no friend event must leave both steps pending.
		PlayMode.Run(30);
		Assert.Null(accept());
		Assert.Null(friend());
		// A friend row for request 510 from user 1010; clicking it and confirming the dialog is
		// the accept that both steps wait for.
		var row = Object.Instantiate(UIHost.Make(typeof(FriendItemBaseInternal))).GetComponent<FriendItemBaseInternal>();
		row.SetFriendInfo(new FriendRequest { ID = 1010, RequestID = 510, Name = "pal" }, false);
		row.ButtonOnClick();
		ConfirmWinBaseInternal.Instance.OKBtn_OnClick();
		// The two outcomes can arrive in later frames, so both are polled together.
		Assert.True(PlayMode.RunUntil(() => accept() == true && friend() == true, 300));
	}

	[Fact]
	public void ArrivingFromTheRegionEndsTheStep()
	{
		Host.Login();
		WorldManager.Portal(21, 0, true);
		Assert.True(PlayMode.RunUntil(() => WorldManager.GetRegionId() == 21, 600));
		PlayMode.Run(30);
		// The pending region ids are cleared here, so after the next portal the only region the
		// player came from is 21.
		WorldManager.pendingIds.Clear();   // as a fresh session, that came from no region yet
		WorldManager.Portal(22, 0, true);
		Assert.True(PlayMode.RunUntil(() => WorldManager.GetRegionId() == 22, 600));
		PlayMode.Run(30);
		var plaza = new GameObject("FromPlaza").AddComponent<StartableArriveFromRegionBaseInternal>();
		var garden = new GameObject("FromGarden").AddComponent<StartableArriveFromRegionBaseInternal>();
		plaza.RegionID = 21;
		garden.RegionID = 22;
		var fromPlaza = Start(plaza);
		var fromGarden = Start(garden);
		PlayMode.Run(3);
		// Region 21 is where the player came from, so its step succeeds. Region 22 is where the
		// player is now, so its step stays pending.
		Assert.True(fromPlaza());
		Assert.Null(fromGarden());
	}

	[Fact]
	public void TeleportMovesTheAvatarToTheTargetAfterTheDelay()
	{
		Host.Login();
		var player = new GameObject("PlayerChar");
		var avatar = new GameObject("Avatar");
		avatar.transform.SetParent(player.transform);
		// The avatar carries the session's AvatarID and sits under the registered player, and the
		// teleport is checked on the player root.
		avatar.AddComponent<AvatarComponentBaseInternal>().AvatarID = Session.AvatarID;
		WorldManager.RegisterPlayer(player);
		var step = new GameObject("Teleport").AddComponent<StartableTeleportBaseInternal>();
		step.Target = new GameObject("Dock").transform;
		step.Target.position = new Vector3(5, 0, 7);
		step.Delay = 1f;
		var result = Start(step);
		PlayMode.Run(3);
		// Three frames fall inside the 1-second delay, so the player has not moved yet.
		Assert.Equal(Vector3.zero, player.transform.position);
		Assert.True(PlayMode.RunUntil(() => result() == true, 300));
		Assert.Equal(new Vector3(5, 0, 7), player.transform.position);

		step.IsExclusive = true;   // aborted during the delay: no teleport, no success
		player.transform.position = Vector3.zero;
		result = Start(step);
		PlayMode.Run(3);
		// Aborts while the delay is pending. The 120 frames that follow give the delay time to run
		// out, so a teleport would show in the position.
		step.Abort();
		PlayMode.Run(120);
		// Checks both at once: the position is untouched, and the outcome is false rather than
		// null.
		Assert.Equal((Vector3.zero, (bool?)false), (player.transform.position, result()));
	}

	[Fact]
	public void CameraPositionSucceedsWhenTheCameraLooksFromTheTarget()
	{
		PlayMode.Reset();
		CameraManager.MainCamera = new GameObject("Main Camera").AddComponent<Camera>();
		var step = new GameObject("View").AddComponent<StartabeCameraPositionBaseInternal>();
		step.Target = new GameObject("Viewpoint").transform;
		step.Target.SetPositionAndRotation(new Vector3(20, 2, 0), Quaternion.Euler(0, 90, 0));
		var result = Start(step);
		CameraManager.MainCamera.transform.position = new Vector3(19, 2, 0);
		PlayMode.Run(3);
		// The camera is one unit from the target, but an unrotated camera faces +z while the
		// target faces yaw 90 (+x), so the step stays pending.
		Assert.Null(result());
		CameraManager.MainCamera.transform.rotation = Quaternion.Euler(0, 80, 0);
		PlayMode.Run(3);
		// At yaw 80 the camera is 10 degrees off the target's heading, and the step accepts that.
		Assert.True(result());
	}

	[Fact]
	public void GivingAGoldBadgeEndsTheGoldBadgeStepOnly()
	{
		UIHost.LogIn();
		LogInAs("gifter", "gift");
		var gold = new GameObject("Gold").AddComponent<StartableBadgeGiveBaseInternal>();
		gold.BadgeType = Constants.Type.SocialGold;
		var given = Start(gold);
		// This step keeps its default BadgeType and must stay pending when a gold badge is given.
		var flower = Start(new GameObject("Flower").AddComponent<StartableBadgeGiveBaseInternal>());
		// Opens the profile of user 1010, and the gold button gives that user a badge from the
		// signed-in gifter.
		UIManager.PlayerWin.Show(1010);
		UIManager.PlayerWin.SocialGoldAddBtnOnClick();
		Assert.True(PlayMode.RunUntil(() => given() == true, 300));
		Assert.Null(flower());
	}

	[Fact]
	public void TheItemStepEndsOnceTheInventoryHoldsTheItemOrItsAlternate()
	{
		UIHost.LogIn();
		var key = new GameObject("Key").AddComponent<StartableItemRequirementBaseInternal>();
		key.ItemID = 999;
		key.AlternateID = 45;
		var crown = new GameObject("Crown").AddComponent<StartableItemRequirementBaseInternal>();
		crown.ItemID = 998;
		var hasKey = Start(key);
		var hasCrown = Start(crown);
		// Sixty-one frames pass without an inventory refresh and the key step stays pending, so
		// running frames alone does not end it.
		PlayMode.Run(61);
		Assert.Null(hasKey());
		Session.Inventory.Refresh();
		// After the refresh, the inventory holds item 999 or its alternate 45 but not 998, so only
		// the key step ends.
		Assert.True(PlayMode.RunUntil(() => hasKey() == true, 300));
		Assert.Null(hasCrown());
	}

	[Fact]
	public void RegistrationEndsForARegisteredAccountButNotForAGuest()
	{
		Host.Login();
		var registered = Start(new GameObject("Registered").AddComponent<StartableRegistrationBaseInternal>());
		PlayMode.Run(11);
		// The account from Host.Login counts as registered.
		Assert.True(registered());
		LogInAs("guest", "guest");
		var guest = Start(new GameObject("Guest").AddComponent<StartableRegistrationBaseInternal>());
		PlayMode.Run(11);
		// The same step stays pending once the session has switched to the guest account.
		Assert.Null(guest());
	}

	[Fact]
	public void AGoldBadgeReceivedSinceTheStepStartedEndsTheBadgeGetStep()
	{
		UIHost.LogIn();
		LogInAs("pal", "pal");
		var got = new GameObject("Got").AddComponent<StartableBadgeGetBaseInternal>();
		got.BadgeType = Constants.Type.SocialGold;
		var received = Start(got);
		PlayMode.Run(11);
		Assert.Null(received());
		LogInAs("gifter", "gift");
		int credits = Session.Credits;
		UIManager.PlayerWin.Show(1010);
		UIManager.PlayerWin.SocialGoldAddBtnOnClick();
		// The gifter's credits dropping shows that the gift was made.
		Assert.True(PlayMode.RunUntil(() => Session.Credits < credits, 300));
		// The step still reports nothing while the gifter is signed in.
		Assert.Null(received());
		LogInAs("pal", "pal");
		// The step ends only once pal's session is back.
		Assert.True(PlayMode.RunUntil(() => received() == true, 300));
	}

	[Fact]
	public void MusicEndsOnceTheTrackIsQueuedFromTheLibrary()
	{
		Host.Login();
		LogInAs("pal", "pal");
		var prefab = Part2Ui.Root("JukeboxWinPrefab", typeof(JukeboxWinBaseInternal));
		var lib = Part2Ui.Prefab(typeof(MusicLibWinBaseInternal)).GetComponent<MusicLibWinBaseInternal>();
		lib.transform.SetParent(prefab.transform);
		foreach (var list in new[] { "Queue", "Library" })
		{
			var item = Part2Ui.Prefab(typeof(MusicItemBaseInternal));
			item.transform.SetParent(new GameObject(list).transform);
			item.transform.parent.SetParent(lib.transform);
			// Each row template goes under a parent named Queue or Library. The search below tells
			// the two lists apart by that parent name.
			if (list == "Queue") lib.OriginalQueueItemObj = item; else lib.OriginalMusicLibItemObj = item;
		}
		prefab.GetComponent<JukeboxWinBaseInternal>().MusicLibWin = lib;
		new GameObject("Jukebox").AddComponent<JukeboxVolumeHintBaseInternal>().MusicCategory = "Pop";
		PlayMode.Frame();
		var noonStep = new GameObject("Noon").AddComponent<StartableMusicBaseInternal>();
		var eveningStep = new GameObject("Evening").AddComponent<StartableMusicBaseInternal>();
		noonStep.TrackID = 13;
		eveningStep.TrackID = 12;
		var noon = Start(noonStep);
		var evening = Start(eveningStep);
		UIManager.JukeboxWin.MusicBtn_OnClick();
		lib = UIManager.JukeboxWin.MusicLibWin;
		MusicItemBaseInternal row = null;
		// The assignment inside the predicate keeps the row it found. If the wait times out, row
		// stays null and the click below throws.
		PlayMode.RunUntil(() => (row = System.Array.Find(lib.GetComponentsInChildren<MusicItemBaseInternal>(), i => i.transform.parent.name == "Library" && i.NameTxt.text == "Noon")) != null, 300);
		row.AddBtnOnClick();
		lib.ApplyBtnOnClicked();
		Assert.True(PlayMode.RunUntil(() => noon() == true, 300));
		// For only noon to end, the Library row named Noon must be track 13, not track 12.
		Assert.Null(evening());
	}

	[Fact]
	public void AGestureFromTheInventoryEndsItsStepButNotOneNeedingTwoParticipants()
	{
		Host.Login();
		var player = new GameObject("PlayerChar");
		var avatar = player.AddComponent<AvatarComponentBaseInternal>();
		avatar.enabled = false;
		avatar.AvatarID = Session.AvatarID = 1001;
		WorldManager.RegisterPlayer(player);
		var bundle = new GameObject("Bundle"); // the downloaded bundle holds the effect
		bundle.SetActive(false);
		var effect = new GameObject("Wave effect");
		effect.transform.parent = bundle.transform;
		effect.AddComponent<NetworkedObject>();
		effect.AddComponent<AvatarEffectBaseInternal>();
		// Reads AssetLoader's private static object cache through reflection. Storing the effect
		// under the bundle's URL lets the gesture find it without a download.
		var cache = (System.Collections.Generic.IDictionary<string, Object>)typeof(AssetLoader).GetField("objectCache", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
		cache[AppBootstrap.GetUrl("items/94/wave.bundle")] = effect;
		var wave = ItemFactory.ItemInstanceFromXML(new GameItem<System.Xml.XmlNode, System.Xml.XmlNode> { TypeCode = "InventoryGesture", PlayerGameItemID = 909, ItemID = 94, Name = "Wave", Path = "items/94/wave.bundle" });
		var waveStep = new GameObject("Wave").AddComponent<StartableGestureRequirementBaseInternal>();
		waveStep.ItemID = 94;
		var pairStep = new GameObject("Pair").AddComponent<StartableGestureRequirementBaseInternal>();
		pairStep.Any = true;
		pairStep.MinParticipants = 2;
		var waved = Start(waveStep);
		var paired = Start(pairStep);
		AvatarEffectBaseInternal.CurrentOwnedEffect = null;
		// Clears the owned effect first, so a leftover effect from another test cannot interfere
		// with the use.
		wave.Use();
		bool ended = PlayMode.RunUntil(() => waved() == true, 300);
		// Cleared again before the asserts, so a failing assert does not leave this test's effect
		// set for later tests.
		AvatarEffectBaseInternal.CurrentOwnedEffect = null;
		Assert.True(ended);
		// Nothing was set up as a second participant, so the step needing two participants stays
		// pending.
		Assert.Null(paired());
	}

	[Fact]
	public void ThePlatformStepSucceedsAtOnceWhenBuildingForTheDesktop()
	{
		PlayMode.Reset();
		// The outcome is read without running a frame, so the platform step must report from
		// inside StartRunning.
		Assert.True(Start(new GameObject("Desktop").AddComponent<StartablePlatformInvitationBaseInternal>())());
	}
}
