using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The clip library (Resources "Prefabs/Avatars/Animations") as a wandering NPC uses it: its walk clip plays, looped,
// on the body it loaded.
[Collection("PlayMode")]
public class AnimationLibraryTests
{
	[Fact]
	public void WanderingNpcWalksWithTheLibrarysWalkClip()
	{
		Host.Login();
		var library = ScriptableObject.CreateInstance<AnimationManager>();
		// Either clip may be picked as the walk clip; the check only requires that it comes from
		// the library.
		library.SourceClips = new[] { new AnimationClip { name = "WalkFwd" }, new AnimationClip { name = "walking" } };
		Resources.Register("Prefabs/Avatars/Animations", library);
		var body = new GameObject("Female", typeof(Animator));   // the client's body prefab
		var skin = new GameObject("Body").AddComponent<SkinnedMeshRenderer>();
		skin.sharedMesh = new Mesh();
		skin.transform.SetParent(body.transform);
		// The body has a controller, so it can be wrapped in the override controller cast below.
		body.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController();
		foreach (var path in new[] { "Male", "MaleHD", "Female", "FemaleHD" })   // whichever body the server's avatar has
			Resources.Register("Prefabs/Avatars/" + path, body);
		var npc = new GameObject("Shopkeeper");
		npc.AddComponent<CharacterController>();
		npc.AddComponent<WanderingNPCBaseInternal>().AvatarBodyID = 1001;

		// The body loads asynchronously; wait until its animator driver exists.
		PlayMode.RunUntil(() => npc.GetComponentInChildren<AvatarAnimatorBaseInternal>() != null, 600);
		var animator = npc.GetComponentInChildren<AvatarAnimatorBaseInternal>().GetComponent<Animator>();
		var clip = ((AnimatorOverrideController)animator.runtimeAnimatorController)["Custom"];
		Assert.Contains(clip, library.SourceClips);
		// The walk clip must be set to loop.
		Assert.Equal(WrapMode.Loop, clip.wrapMode);
	}
}
