using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The login scene: its controller shows the login window; sign-up loads the scene's avatar templates (an outfit and a
// template), the camera pans only across them, a click picks one (step two; again, back to step one), the arrows move the pick, and the confirmed
// pick is the one template left.
[Collection("PlayMode")]
public class LoginScreenTests
{
	/// <summary>
	/// A concrete subclass, so it can be added as a component and is found under the base type.
	/// </summary>
	class SceneTemplate : PickableTemplateBaseInternal { }

	[Fact]
	public void SignUpLoadsTheTemplatesAndAClickPicksOne()
	{
		UIHost.LogIn();
		UIBlank.Window<LoginUIBaseInternal>("LoginUIMiniPrefab");
		foreach (string s in new[] { "Male", "Female" })
		{
			var body = new GameObject("Body");
			// Each avatar prefab is a root with a skinned "Body" child, registered under its
			// gender's path.
			body.AddComponent<SkinnedMeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
			body.GetComponent<SkinnedMeshRenderer>().sharedMesh = new Mesh();
			body.transform.SetParent(new GameObject(s).transform);
			Resources.Register("Prefabs/Avatars/" + s, body.transform.parent.gameObject);
		}
		// The material shown while an avatar loads is looked up at this path.
		Resources.Register("Materials/AvatarLoadingColor", new Material(Shader.Find("Unlit")));
		var cam = new GameObject("Main Camera") { tag = "MainCamera" };
		cam.AddComponent<Camera>();
		cam.transform.position = new Vector3(4f, 1.6f, -5f);
		var templates = new SceneTemplate[2];
		for (int i = 0; i < 2; i++)
		{
			var t = new GameObject("Template" + i);
			// Templates sit at x = 3 and x = 6; the camera starts between them at x = 4.
			t.transform.position = new Vector3(3f + 3f * i, 0f, 0f);
			t.AddComponent<BoxCollider>();
			templates[i] = t.AddComponent<SceneTemplate>();
			templates[i].LoadingMaterial = new Material(Shader.Find("Standard"));
			templates[i].LoadingFX = new GameObject("FX");
		}
		// The first is an outfit, the second a template; the loader handles both kinds.
		templates[0].PlayerOutfitID = 7;
		templates[1].TemplateID = 1;
		new GameObject("LoginScreen").AddComponent<LoginScreenBaseInternal>();
		// The finally block restores the standalone target for later tests.
		UnityEditor.EditorUserBuildSettings.activeBuildTarget = UnityEditor.BuildTarget.WebGL;   // no server toggle: the URLs stay on the stand-in
		try { PlayMode.Run(2); }
		finally { UnityEditor.EditorUserBuildSettings.activeBuildTarget = UnityEditor.BuildTarget.StandaloneWindows64; }
		LoginUIBaseInternal ui = UIManager.LoginUI;
		Assert.True(ui.LoginWin.gameObject.activeSelf);

		ui.ShowSignUp(true);
		PlayMode.Pace = false;
		// Both templates settle at y = 0 once loaded. Until then, the name panel stays hidden.
		Assert.True(PlayMode.RunUntil(() => templates[0].transform.position.y == 0f && templates[1].transform.position.y == 0f, 3000));
		Assert.False(ui.SignUpWin.ChooseNamePanelObj.activeSelf);
		// The pan stays within the templates' range of 3 to 6: two presses end at 3, not past it.
		for (int i = 0; i < 2; i++) { ui.WholeRightBtnOnClick(); PlayMode.Run(40); }
		Assert.Equal(3f, cam.transform.position.x, 2);

		var click = templates[0].GetComponent<ClickableBaseInternal>();
		// The first click picks the template and shows step two.
		click.InvokeClick();
		Assert.True(ui.SignUpWin.ChooseNamePanelObj.activeSelf);
		click.InvokeClick();   // the picked one again: back to the picker
		Assert.False(ui.SignUpWin.ChooseNamePanelObj.activeSelf);
		// Pick it again, then the arrow moves the pick to x = 6. The camera follows to (6, 1.6,
		// 1.5).
		click.InvokeClick();
		ui.RightArrowBtnOnClick();
		PlayMode.Run(40);
		Assert.Equal(new Vector3(6f, 1.6f, 1.5f), cam.transform.position);
		ui.PickAvatarConfrimed();
		PlayMode.Run(1);
		// Confirming destroys every template but the picked one.
		Assert.Equal(new Object[] { templates[1] }, Object.FindObjectsOfType<PickableTemplateBaseInternal>());
	}
}
