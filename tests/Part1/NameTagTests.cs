/*
 * Builds a minimal UI by hand: a tagged main camera, a 1280×720 UI root with UIManager, and a
 * "Name Tag" prefab registered with Resources. Avatar then creates tags for one avatar in front of
 * the camera and one behind it. After two frames the tags are found as children of the UI root and
 * their name texts are checked. One avatar is then destroyed, and its tag must go with it.
 */
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// Name tags over avatars, made by NameTagBaseInternal.Create(avatar) from the "Name Tag" resource under the UI root.
[Collection("PlayMode")]
public class NameTagTests
{
	/// <summary>
	/// The avatar component is disabled, so it only carries the Username and Title the tag reads.
	/// Create is called at once, before any frame runs.
	/// </summary>
	static AvatarComponentBaseInternal Avatar(string name, Vector3 at)
	{
		var go = new GameObject(name);
		go.transform.position = at;
		var av = go.AddComponent<AvatarComponentBaseInternal>();
		av.enabled = false;
		av.Username = name;
		av.Title = "Explorer";
		NameTagBaseInternal.Create(av);
		return av;
	}

	[Fact]
	public void TagsShowTheNameOfAvatarsInViewAndHideOthersAndGoWithTheirAvatar()
	{
		PlayMode.Reset();
		CameraManager.ResetCamera();
		// SuppressNameTags is static, so it is set explicitly to keep a value left by an earlier
		// test from hiding both tags.
		NameTagBaseInternal.SuppressNameTags = false;
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		var ui = new GameObject("UI");
		ui.AddComponent<RectTransform>().sizeDelta = new Vector2(1280, 720);
		ui.AddComponent<UIManager>();
		var assets = new GameObject("Assets");   // the prefab, active as assets are, kept out of the scene's run
		assets.SetActive(false);
		var prefab = new GameObject("Name Tag");
		prefab.transform.SetParent(assets.transform);
		prefab.AddComponent<RectTransform>();
		var tag = prefab.AddComponent<NameTagBaseInternal>();
		// Title and UserName are assigned by reflection to public fields of exactly those names; a
		// renamed field makes GetField return null and this line throw.
		foreach (var f in new[] { "Title", "UserName" })
		{
			var t = new GameObject(f).AddComponent<Text>();
			t.transform.SetParent(prefab.transform);
			typeof(NameTagBaseInternal).GetField(f).SetValue(tag, t);
		}
		tag.AvatarAdmin = new GameObject("Admin").AddComponent<Image>();
		tag.AvatarSpecial = new GameObject("Special").AddComponent<Image>();
		Resources.Register("Prefabs/NewUI/Name Tag", prefab);

		// The camera sits at the origin facing +Z, so z = 10 lies in view and z = -10 lies behind
		// it.
		var front = Avatar("Anna", new Vector3(0, 0, 10));
		var behind = Avatar("Bo", new Vector3(0, 0, -10));
		PlayMode.Run(2);
		var tags = ui.GetComponentsInChildren<NameTagBaseInternal>();
		Assert.Equal(2, tags.Length);
		var anna = System.Array.Find(tags, t => t.UserName.text == "Anna");
		var bo = System.Array.Find(tags, t => t.UserName.text == "Bo");
		Assert.Equal("Explorer", anna.Title.text);
		Assert.True(anna.UserName.gameObject.activeSelf);
		Assert.False(bo.UserName.gameObject.activeSelf);

		Object.Destroy(front.gameObject);
		PlayMode.Run(2);
		// Unity's overloaded == reports a destroyed object as null, so this checks that the tag
		// was destroyed along with its avatar within two frames.
		Assert.True(anna == null);
		Assert.True(bo != null);
	}
}
