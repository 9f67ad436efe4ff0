/*
 * Streams the movie at URL as soon as the component wakes and shows it on the Target material.
 * Playback settings and sound are applied only after the movie texture is ready.
 */
using UnityEngine;

[AddComponentMenu("")]
public class StreamVideoBaseInternal : MonoBehaviour
{
	[Header("Movie URL")]
	[Comment("Must be a OGV file. Desktop and mobile clients only.", 25)]
	public string URL;

	[Header("Playback Options")]
	public Material Target;
	public AudioSource AudioTarget;
	public bool Loop = false;

	[Header("Fallback")]
	public Texture2D UnableToLoadImage;
	
	#region MonoBehaviour
	public void Awake()
	{
		StartCoroutine(LoadMovieRoutine());
	}
	
	private System.Collections.IEnumerator LoadMovieRoutine()
	{
		WWW www = new WWW(URL);
		MovieTexture mt = www.GetMovieTexture();
		
		// Polls once per frame until the texture can play.
		while (!mt.isReadyToPlay)
		{
			// A download error shows the fallback image and ends the routine, so playback never
			// starts.
			if (!string.IsNullOrEmpty(www.error))
			{
				Target.mainTexture = UnableToLoadImage;
				yield break;
			}
			yield return null;
		}
		
		Target.mainTexture = mt;
		mt.loop = Loop;
		
		if (AudioTarget != null)
		{
			AudioTarget.loop = Loop;
			AudioTarget.clip = mt.audioClip;
			AudioTarget.Play();	
		}

		mt.Play();
	}
	#endregion
}
