/*
 * Play builds an avatar with an animator and a gesture effect holding one animation child, then
 * starts the effect against the avatar. After ten frames it returns the gesture object. The looped
 * gesture must still exist and report Started, while the non-looped one must have been destroyed
 * by then.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("PlayMode")]
public class LoopedGestureTests
{
	static GameObject Play(bool looped)
	{
		var avatar = new GameObject("Avatar");
		avatar.AddComponent<AvatarAnimatorBaseInternal>();
		var gesture = new GameObject("Wave");
		var effect = gesture.AddComponent<AvatarEffectBaseInternal>();
		effect.Looped = looped;
		effect.ManualStart = true;
		new GameObject("Anim").transform.SetParent(gesture.transform);
		gesture.transform.GetChild(0).gameObject.AddComponent<AvatarAnimationEffectBaseInternal>();
		effect.SetParameters(avatar.transform, null);
		PlayMode.Run(10);
		return gesture;
	}

	[Fact]
	public void LoopedGestureReplaysWhileAPlainOneEnds()
	{
		PlayMode.Reset();
		Session.AvatarID = 0;
		var looped = Play(true);
		Assert.True(looped != null && looped.GetComponent<AvatarEffectBaseInternal>().Started);
		Assert.True(Play(false) == null);
	}
}
