/*
 * Drives avatar calls from Lua scripts started by Host.Script; each script gets its game objects
 * through named SGameObjectReference entries. The first test uses the local player's avatar. It
 * checks the position of PlayerChar after attach, detach, a teleport to a vector and a teleport to
 * a landmark, then collects error logs for the outfit call. The second test creates another avatar
 * from registered resources and waits for its appearance to load. It then checks bone lookup, IK
 * and a custom clip on the skeleton's Animator.
 */
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// A region script reaches the player's avatar (an object reference): names, attach to a seat, teleport by position and by landmark; the outfit calls stay white-label only.
[Collection("PlayMode")]
public class LuaAvatarTests
{
	[Fact]
	public void ScriptAttachesAndTeleportsThePlayerAvatar()
	{
		PlayMode.Reset();
		App.AppBootstrap.BaseUrl = Host.Server + "/worldapi";
		Session.AvatarID = 1001;
		var (playerChar, avatar) = Host.Player(1001);
		avatar.Username = "tester";
		var seat = new GameObject("Seat");
		seat.transform.position = new Vector3(3, 1, 4);
		var errors = new System.Collections.Generic.List<string>();
		// Only error-level messages are kept, so the white-label refusal can be found among them.
		Application.LogCallback log = (text, stack, type) => { if (type == LogType.Error) errors.Add(text); };
		Application.logMessageReceived += log;
		// On start the script renames its object "tester 1001" from the avatar's Username and ID.
		// Attaching to the seat puts the player at the seat's position, (3, 1, 4).
		var runtime = Host.Script(new GameObject("Stage"), @"
local av = Space.Host.GetReference('me').Avatar
Space.Host.ExecutingObject.Name = av.Username .. ' ' .. av.ID
av.AttachTo(Space.Host.GetReference('seat'))
function off() av.Detach() av.Teleport(Vector.New(7, 0, -2)) end
function outfit() av.LoadOutfit(3) end
function fountain() av.Teleport('Fountain') end", new SGameObjectReference { Name = "me", Reference = avatar.gameObject }, new SGameObjectReference { Name = "seat", Reference = seat });
		PlayMode.Run(3);
		Assert.Equal("tester 1001", runtime.gameObject.name);
		Assert.True(avatar.IsAttached);
		Assert.Equal(new Vector3(3, 1, 4), playerChar.transform.position);
		runtime.CallScriptFunction("off");
		PlayMode.Run(2);
		Assert.False(avatar.IsAttached);
		Assert.Equal(new Vector3(7, 0, -2), playerChar.transform.position);
		var landmarks = typeof(WorldManager).GetField("landmarks", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
		var had = landmarks.GetValue(null);
		// The private static landmark list is swapped for a single Fountain entry and restored
		// right after the call, so other tests keep the previous value.
		landmarks.SetValue(null, new[] { new Landmark { Name = "Fountain", Position = new Vector3(-4, 0, 9), Rotation = Quaternion.identity } });
		runtime.CallScriptFunction("fountain");
		PlayMode.Run(2);
		landmarks.SetValue(null, had);
		Assert.Equal(new Vector3(-4, 0, 9), playerChar.transform.position);
		// Off a white-label grid, LoadOutfit logs an error and does not load the outfit.
		runtime.CallScriptFunction("outfit");
		PlayMode.Run(2);
		Application.logMessageReceived -= log;
		Assert.Contains(errors, e => e.Contains("only operate on a white-label grid"));
	}

	// A script reaches an avatar in the region once it has loaded: it finds one of its bones, puts its right hand on an IK goal and plays its own clip on it.
	[Fact]
	public void ScriptFindsABoneSetsAnIKGoalAndPlaysItsOwnClip()
	{
		Host.Login();
		var skeleton = new GameObject("Male");
		skeleton.AddComponent<Animator>();
		new GameObject("RightHand").transform.SetParent(skeleton.transform);
		var body = new GameObject("Body");
		body.transform.SetParent(skeleton.transform);
		body.AddComponent<SkinnedMeshRenderer>().sharedMesh = new Mesh();
		Resources.Register("Prefabs/Avatars/Male", skeleton);
		Resources.Register("Materials/AvatarLoadingColor", new Material(Shader.Find("Unlit")));
		Resources.Register("AnimatorMale", new RuntimeAnimatorController { name = "AnimatorMale" });
		var pal = AvatarComponentBaseInternal.CreateAvatar(new AvatarUpdate { AvatarID = 1010, Username = "pal", Position = new float[] { 1, 0, 2 }, Rotation = new float[] { 0, 0, 0, 1 } });
		// RunUntil returns whether the condition held within 600 frames. The Animator used below
		// belongs to the loaded skeleton.
		Assert.True(PlayMode.RunUntil(() => pal.Appearance != null && pal.Appearance.Loaded, 600));
		var wave = new AnimationClip { name = "Wave" };
		var runtime = Host.Script(new GameObject("Stage"), @"
local av = Space.Host.GetReference('pal').Avatar
Space.Host.ExecutingObject.Name = av.FindBone('righthand').Name
av.SetIKGoal('RightHand', true, 1, Vector.New(1, 2, 3), false, 0, Quaternion.Euler(0, 0, 0))
av.PlayCustomAnimation(Space.Resources[1])", new SGameObjectReference { Name = "pal", Reference = pal.gameObject });
		// Set before any frame runs, so Space.Resources[1] in the script, indexed from 1 by
		// default, resolves to the wave clip.
		runtime.Resources = new[] { new SResource { Name = "wave", Object = wave } };
		PlayMode.Run(3);
		// FindBone('righthand') finds the bone named "RightHand", so the lookup ignores case.
		Assert.Equal("RightHand", runtime.gameObject.name);
		var animator = pal.Appearance.Skeleton.GetComponent<Animator>();
		// The IK callback is sent by hand so the goal set by the script is applied before its
		// position is read back.
		animator.SendMessage("OnAnimatorIK", 0);
		Assert.Equal(new Vector3(1, 2, 3), animator.GetIKPosition(AvatarIKGoal.RightHand));
		Assert.Same(wave, ((AnimatorOverrideController)animator.runtimeAnimatorController)["Custom"]);
	}
}
