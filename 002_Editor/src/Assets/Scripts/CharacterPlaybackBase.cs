using UnityEngine;

#pragma warning disable 0618, 0067
[AddComponentMenu("")]
public class CharacterPlaybackBaseInternal : MonoBehaviour {
	/// <summary>
	/// The first character ID.
	/// </summary>
	public int CharacterIDStart = 0;
	/// <summary>
	/// The last character ID.
	/// </summary>
	public int CharacterIDStop = 0;
	/// <summary>
	/// The animations.
	/// </summary>
	public AnimationClip[] Animations;
	/// <summary>
	/// Start this instance.
	/// </summary>
	public void Start() {
		int count = 0;
		for (int x = CharacterIDStart; x < CharacterIDStop+1; x ++) {
			GameObject statueGo = new GameObject("Statue");
			statueGo.transform.position = new Vector3(0, 20 * count, 0);
			StatueBaseInternal statue = statueGo.AddComponent<StatueBaseInternal>();
			statue.BaseTemplateID = x;
			statue.Animation = this.Animations[count++ % this.Animations.Length];
		}
	}
}
