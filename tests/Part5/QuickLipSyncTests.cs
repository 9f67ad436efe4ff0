using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Lip sync fed by hand: a face with viseme shapes opens the viseme of the volume, a Mixamo face follows its mouth curves.
[Collection("PlayMode")]
public class QuickLipSyncTests
{
	static SkinnedMeshRenderer Face(float volume, params string[] shapes)
	{
		var mesh = new Mesh();   // the shapes the face's model file holds
		// The mesh's private list of blend shape names is set by reflection, since the names
		// normally come from the model file.
		typeof(Mesh).GetField("blendShapeNames", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(mesh, new List<string>(shapes));
		var face = new GameObject("Face").AddComponent<SkinnedMeshRenderer>();
		face.sharedMesh = mesh;
		var lips = face.gameObject.AddComponent<QuickLipSync>();
		(lips.Renderer, lips.FeedManually, lips.ManualMimic, lips.ManualVolume) = (face, true, true, volume);
		return face;
	}

	[Fact]
	public void TheMouthTakesTheShapeOfTheFedVolume()
	{
		PlayMode.Reset();
		var visemes = Face(0.5f, "Mouth_ooo_w_q", "Mouth_ieh", "Mouth_eee", "Mouth_ah");
		var mixamo = Face(0.25f, "MouthOpen", "Smile_Left", "Smile_Right", "MouthNarrow_Left", "MouthNarrow_Right", "LowerLipOut", "UpperLipOut");
		PlayMode.Run(20);
		float[] Weights(SkinnedMeshRenderer f, int n) => Enumerable.Range(0, n).Select(i => (float)System.Math.Round(f.GetBlendShapeWeight(i))).ToArray();
		// At volume 0.5 only the second viseme, Mouth_ieh, is fully open.
		Assert.Equal(new[] { 0f, 100f, 0f, 0f }, Weights(visemes, 4));
		// At 0.25 the curve-driven face opens to 50 and narrows to 70, while both smiles stay at
		// 0.
		Assert.Equal(new[] { 50f, 0f, 0f, 70f, 70f, 50f, 50f }, Weights(mixamo, 7));
		visemes.GetComponent<QuickLipSync>().IsOn = false;
		// Turning it off resets the weights at once, without a frame running.
		Assert.Equal(new[] { 0f, 0f, 0f, 0f }, Weights(visemes, 4));
	}
}
