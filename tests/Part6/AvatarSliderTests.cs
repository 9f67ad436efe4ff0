/*
 * Checks that slider values in the avatar data reach the loaded avatar. Each test builds a
 * skeleton object with a skinned body and registers it under the resource path the loader is
 * expected to use for the requested skeleton number. It then calls LoadAvatar and runs frames
 * until the completion callback fires. The first test reads bone scales and the second reads blend
 * shape weights, both from the loader's own MeshRenderer.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The avatar's body sliders applied while the avatar loads: a size slider scales its bone, a two-sided one both
// sides' bones, by the slider's value.
[Collection("PlayMode")]
public class AvatarSliderTests
{
	[Fact]
	public void SizeSlidersScaleTheirBones()
	{
		PlayMode.Reset();
		App.AppBootstrap.AssetUrl = Host.Server + "/assets";
		var skeleton = new GameObject("Male");
		var body = new GameObject("Body").AddComponent<SkinnedMeshRenderer>();
		body.transform.SetParent(skeleton.transform);
		body.sharedMesh = new Mesh();
		body.sharedMaterial = new Material(Shader.Find("Standard"));
		// Hips has no slider in the data below, so its scale staying at one shows that a slider
		// touches only its own bones.
		body.bones = new[] { "Hips", "Head", "LeftHand", "RightHand" }.Select(n => new GameObject(n).transform).ToArray();
		foreach (Transform bone in body.bones) bone.SetParent(skeleton.transform);
		Resources.Register("Prefabs/Avatars/Male", skeleton);
		Resources.Register("Materials/AvatarLoadingColor", new Material(Shader.Find("Unlit")));
		var loader = new GameObject("Avatar").AddComponent<AvatarLoaderBaseInternal>();
		// The asserts expect SBoneHead at 50 to scale Head to 1.1, and SBoneHand at -50 to scale
		// both LeftHand and RightHand to 0.9.
		var data = new PlayerAvatar { Skeleton = 1, Clothing = new List<PlayerClothesItem>(), Appearance = new PlayerAppearanceData { SliderData = new[] {
			new PlayerSliderData { SliderName = "SBoneHead", SliderValue = 50 }, new PlayerSliderData { SliderName = "SBoneHand", SliderValue = -50 } } } };
		bool loaded = false;
		loader.LoadAvatar(data, true, () => loaded = true);
		PlayMode.RunUntil(() => loaded, 300);
		// Two more frames let any slider work done after the callback finish before the scales are
		// read.
		PlayMode.Run(2);
		Transform Bone(string name) => loader.MeshRenderer.bones.Single(b => b.name == name);
		Assert.Equal(Vector3.one * 1.1f, Bone("Head").localScale);
		Assert.Equal(Vector3.one * 0.9f, Bone("LeftHand").localScale);
		Assert.Equal(Vector3.one * 0.9f, Bone("RightHand").localScale);
		Assert.Equal(Vector3.one, Bone("Hips").localScale);
	}

	[Fact]
	public void FaceShapeSlidersAndFacialExpressionsSetTheirBlendShapes()
	{
		PlayMode.Reset();
		// These static dictionaries last for the whole test run, so without clearing them, data
		// cached by another test's load could take the place of this mesh's blend shapes.
		foreach ((System.Type type, string cache) in new[] { (typeof(AvatarLoaderBaseInternal), "OriginalMeshDict"), (typeof(CustomisationSliderData), "BlendShapeDefinitions") })
			((System.Collections.IDictionary)type.GetField(cache, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();   // a fresh program's skeleton caches
		App.AppBootstrap.AssetUrl = Host.Server + "/assets";
		var skeleton = new GameObject("Female");
		var body = new GameObject("Body").AddComponent<SkinnedMeshRenderer>();
		body.transform.SetParent(skeleton.transform);
		var mesh = new Mesh();
		// The order sets the blend shape indices: Face_square 0, Face_round 1, Face_fat 2,
		// Face_skinny 3, Facial.Eyes_left 4, Facial.Leye_wideopen 5.
		string[] shapes = { "Face_square", "Face_round", "Face_fat", "Face_skinny", "Facial.Eyes_left", "Facial.Leye_wideopen" };
		foreach (string shape in shapes) mesh.AddBlendShapeFrame(shape, 100, new Vector3[0], new Vector3[0], new Vector3[0]);
		body.sharedMesh = mesh;
		body.sharedMaterial = new Material(Shader.Find("Standard"));
		Resources.Register("Prefabs/Avatars/Female", skeleton);
		Resources.Register("Materials/AvatarLoadingColor", new Material(Shader.Find("Unlit")));
		var loader = new GameObject("Avatar").AddComponent<AvatarLoaderBaseInternal>();
		var data = new PlayerAvatar { Skeleton = 2, Clothing = new List<PlayerClothesItem>(), Appearance = new PlayerAppearanceData { SliderData = new[] {
			new PlayerSliderData { SliderName = "FaceShpae", SliderValue = 40 }, new PlayerSliderData { SliderName = "CheekShape", SliderValue = -30 } } } };
		bool loaded = false;
		loader.LoadAvatar(data, true, () => loaded = true);
		PlayMode.RunUntil(() => loaded, 300);
		PlayMode.Run(2);
		// The sign picks one shape of a pair and the size becomes its weight: FaceShpae at 40 puts
		// 40 on index 0 and leaves index 1 at 0, while CheekShape at -30 puts 30 on index 3 and
		// leaves index 2 at 0.
		Assert.Equal(new[] { 40f, 0f, 0f, 30f }, Enumerable.Range(0, 4).Select(loader.MeshRenderer.GetBlendShapeWeight));
		loader.UpdateFacialExpressionSlider(0, 80);
		// Expression 0 sets index 4 at once, while expression 6 moves index 5 toward 60 over
		// frames, so that weight is checked only after 120 frames and within a range.
		loader.UpdateFacialExpressionSlider(6, 60);
		Assert.Equal(80f, loader.MeshRenderer.GetBlendShapeWeight(4));
		PlayMode.Run(120);
		Assert.InRange(loader.MeshRenderer.GetBlendShapeWeight(5), 55f, 60f);
	}
}
