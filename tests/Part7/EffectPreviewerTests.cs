using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The effect preview scene: the previewer hands its stand-in avatars to the scene's effect (the second only for a pair), which plays its parts
// (here a sound at 0.05 s) and then removes itself; the previewer shows the clock.
[Collection("PlayMode")]
public class EffectPreviewerTests
{
	[Fact]
	public void PreviewerStartsTheSceneEffectWithItsAvatars()
	{
		PlayMode.Reset();
		var effect = new GameObject("Wave").AddComponent<AvatarEffectBaseInternal>();
		// One participant, so avatar B is turned off.
		effect.Participants = 1;
		var sound = new GameObject("Sound").AddComponent<AvatarAudioEffectBaseInternal>();
		sound.transform.SetParent(effect.transform);
		(sound.Effect, sound.TriggerTime) = (AudioClip.Create("Whoosh", 4410, 1, 44100, false), 0.05f);
		var previewer = new GameObject("Previewer").AddComponent<EffectPreviewerBaseInternal>();
		(previewer.AvatarA, previewer.AvatarB) = (new GameObject("A").transform, new GameObject("B").transform);
		PlayMode.Run(1);
		Assert.True(effect.Started && effect.Participating);
		Assert.False(previewer.AvatarB.gameObject.activeSelf);
		Assert.Contains(GUI.Drawn, c => c.Text.StartsWith("Time: "));
		// The effect must remove itself within 120 frames.
		Assert.True(PlayMode.RunUntil(() => effect == null, 120));
	}
}
