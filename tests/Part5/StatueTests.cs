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
		Assert.Equal(new uint[] { 3, 121 }, new[] { near.Avatar.Details.AvatarID, far.Avatar.Details.AvatarID });
		Assert.Equal(1.2f, near.Avatar.Skeleton.transform.localScale.x);
		Assert.True(near.Avatar.Skeleton.activeSelf);
		Assert.False(far.Avatar.Skeleton.activeSelf);
	}
}
