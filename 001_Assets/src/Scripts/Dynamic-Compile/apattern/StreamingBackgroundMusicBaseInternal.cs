/*
 * Adds a MasterAudioVolumeAdjustBaseInternal to its own GameObject when it starts, then runs a
 * coroutine that only waits one frame.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("")]
public class StreamingBackgroundMusicBaseInternal : MonoBehaviour
{
	public string[] URLs;
	public bool ShuffleLoading = true;

	public void Start ()
	{
		MasterAudioVolumeAdjustBaseInternal LevelAdjust = this.gameObject.AddComponent<MasterAudioVolumeAdjustBaseInternal>();
		StartCoroutine(LoadMusicCoroutine());
	}

	public IEnumerator LoadMusicCoroutine()
	{
		yield return null;
	}
}
