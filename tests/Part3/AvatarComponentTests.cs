/*
 * Spawns remote avatars from avatar updates, using a registered skeleton prefab and loading
 * material. It checks placement, the delayed clickable, the profile window, hiding and a later
 * move. A second test checks the fall-out respawn against swapped-in landmarks.
 */
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Other players' avatars, spawned from the network's avatar updates: placed, moved by later updates, and a click opens their profile.
[Collection("PlayMode")]
public class AvatarComponentTests
{
	[Fact]
	public void RemoteAvatarsArePlacedMovedAndOpenTheirProfileWhenClicked()
	{
		UIHost.LogIn();
		// allowPlayerSearch is set through reflection as a non-public static field and restored in
		// finally.
		var search = typeof(WorldManager).GetField("allowPlayerSearch", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
		search.SetValue(null, false);
		try
		{
			var skeleton = new GameObject("Male");
			var body = new GameObject("Body");
			body.transform.SetParent(skeleton.transform);
			body.AddComponent<SkinnedMeshRenderer>().sharedMesh = new Mesh();
			Resources.Register("Prefabs/Avatars/Male", skeleton);
			Resources.Register("Materials/AvatarLoadingColor", new Material(Shader.Find("Unlit")));
			// Each avatar is placed at its update's position at once, before any frame runs.
			var pal = AvatarComponentBaseInternal.CreateAvatar(new AvatarUpdate { AvatarID = 1010, Username = "pal", Position = new float[] { 1, 0, 2 }, Rotation = new float[] { 0, 0, 0, 1 } });
			var gifter = AvatarComponentBaseInternal.CreateAvatar(new AvatarUpdate { AvatarID = 1011, Username = "gifter", Position = new float[] { -3, 0, 4 }, Rotation = new float[] { 0, 0, 0, 1 } });
			Assert.Equal(new Vector3(1, 0, 2), pal.transform.position);
			Assert.Equal(new Vector3(-3, 0, 4), gifter.transform.position);
			// The clickable only appears some frames later, so the test waits up to 600 frames for
			// it.
			PlayMode.RunUntil(() => gifter.GetComponent<ClickableBaseInternal>() != null, 600);
			Assert.Equal("View gifter's Profile", gifter.GetComponent<ClickableBaseInternal>().Tooltip);
			gifter.GetComponent<ClickableBaseInternal>().InvokeClick();
			PlayMode.RunUntil(() => UIManager.PlayerWin.UserNameTxt.text == "gifter", 600);
			Assert.True(UIManager.PlayerWin.gameObject.activeSelf);
			var skin = gifter.Appearance.Skeleton.GetComponentInChildren<SkinnedMeshRenderer>();
			gifter.HideAvatar();
			// Hiding disables both the skinned mesh renderer and the clickable; showing enables
			// both again.
			Assert.False(skin.enabled || gifter.GetComponent<ClickableBaseInternal>().enabled);
			gifter.ShowAvatar();
			Assert.True(skin.enabled && gifter.GetComponent<ClickableBaseInternal>().enabled);
			pal.ProcessUpdate(new AvatarUpdate { AvatarID = 1010, Position = new float[] { 6, 0, 2 }, Rotation = new float[] { 0, 0, 0, 1 } });
			PlayMode.Run(60);
			// After 60 frames the avatar must be within 1 m of the new position, not exactly on
			// it.
			Assert.True(Vector3.Distance(new Vector3(6, 0, 2), pal.transform.position) < 1f, pal.transform.position.ToString());
		}
		finally { search.SetValue(null, true); }
	}

	[Fact]
	public void PlayerFallingOutOfTheWorldRespawnsAtTheSpawnLandmark()
	{
		PlayMode.Reset();
		Session.AvatarID = 1001;
		var (playerChar, avatar) = Host.Player(1001);
		avatar.Player = true;
		var landmarks = typeof(WorldManager).GetField("landmarks", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
		// The landmarks are saved here and restored in finally along with Features, since both are
		// static.
		var had = landmarks.GetValue(null);
		// Gate comes first in the array, but the respawn must pick Spawn, the one marked
		// SpawnPoint.
		landmarks.SetValue(null, new[] { new Landmark { Name = "Gate", Position = new Vector3(2, 1, 2) }, new Landmark { Name = "Spawn", Position = new Vector3(8, 3, -1), Rotation = Quaternion.identity, SpawnPoint = true } });
		WorldManager.Features = new RegionFeatures { MinimumHeight = -100 };
		try
		{
			playerChar.transform.position = new Vector3(0, -50, 0);
			PlayMode.Run(2);
			// At y = -50 the player is above MinimumHeight -100 and stays. At -150 it is below the
			// limit and is moved to (8, 3, -1) within one frame.
			Assert.Equal(-50f, playerChar.transform.position.y, 0);
			playerChar.transform.position = new Vector3(0, -150, 0);
			PlayMode.Run(1);
			Assert.Equal(new Vector3(8, 3, -1), playerChar.transform.position);
		}
		finally { landmarks.SetValue(null, had); WorldManager.Features = null; }
	}
}
