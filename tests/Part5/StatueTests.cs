/*
 * Loads statues against a registered male avatar prefab and a loading material. Each test waits on
 * every statue's OnLoad event before checking the avatar it built. The first test checks the
 * avatar ID chosen per gender, the scale carried to the skeleton, and that a statue 100 units from
 * the camera has its skeleton hidden. The second checks that a statue set to look at the player
 * turns its head.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class StatueTests
{
	[Fact]
	public void StatuesLoadTheirGendersAvatarAtTheirScaleAndHideWhenFarFromTheCamera()
	{
		Host.Login();
		var skeleton = new GameObject("Male");
		var body = new GameObject("Body");
		body.transform.SetParent(skeleton.transform);
		body.AddComponent<SkinnedMeshRenderer>().sharedMesh = new Mesh();
		body.GetComponent<SkinnedMeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
		Resources.Register("Prefabs/Avatars/Male", skeleton);
		Resources.Register("Materials/AvatarLoadingColor", new Material(Shader.Find("Unlit")));
		new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		var near = new GameObject("Near").AddComponent<StatueBaseInternal>();
		near.Scale = 1.2f;
		var far = new GameObject("Far").AddComponent<StatueBaseInternal>();
		far.Gender = StatueGender.Female;
		far.transform.position = new Vector3(0, 0, 100);
		int loaded = 0;
		near.OnLoad += () => loaded++;
		far.OnLoad += () => loaded++;
		Assert.True(PlayMode.RunUntil(() => loaded == 2, 600));
		PlayMode.Run(2);
		// Avatar ID 3 is expected for the statue left at its default gender and 121 for the female
		// one.
		Assert.Equal(new uint[] { 3, 121 }, new[] { near.Avatar.Details.AvatarID, far.Avatar.Details.AvatarID });
		Assert.Equal(1.2f, near.Avatar.Skeleton.transform.localScale.x);
		Assert.True(near.Avatar.Skeleton.activeSelf);
		Assert.False(far.Avatar.Skeleton.activeSelf);
	}

	[Fact]
	public void AStatueLookingAtThePlayerTurnsItsHeadToThePlayer()
	{
		Host.Login();
		var skeleton = new GameObject("Male", typeof(Animator));
		new GameObject("Head").transform.SetParent(skeleton.transform);
		skeleton.transform.Find("Head").localPosition = new Vector3(0, 1.7f, 0);
		new GameObject("Body", typeof(SkinnedMeshRenderer)).transform.SetParent(skeleton.transform);
		skeleton.GetComponentInChildren<SkinnedMeshRenderer>().sharedMesh = new Mesh();
		Resources.Register("Prefabs/Avatars/Male", skeleton);
		Resources.Register("Materials/AvatarLoadingColor", new Material(Shader.Find("Unlit")));
		Host.Player().Item1.transform.position = new Vector3(4, 0, 3);
		var statue = new GameObject("Statue").AddComponent<StatueBaseInternal>();
		statue.DoNotCull = true;
		statue.Animation = new AnimationClip();
		bool loaded = false;
		statue.OnLoad += () => loaded = true;
		Assert.True(PlayMode.RunUntil(() => loaded, 600));
		statue.LookAtPlayer = true;
		PlayMode.Run(2);
		var head = statue.Avatar.Skeleton.transform.Find("Head");
		// head.forward must match the unit vector from the head to a point 2 units above the
		// player at (4,0,3). For example, with the head at (0,1.7,0) that vector is (4,0.3,3)
		// normalized, compared to three decimals.
		Assert.Equal(0f, Vector3.Distance((new Vector3(4, 2, 3) - head.position).normalized, head.forward), 3);   // at the player's head
	}
}
