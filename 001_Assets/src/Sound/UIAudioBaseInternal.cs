/*
 * Plays interface sound effects through static methods that route to the most recently awakened
 * component, playing each assigned clip once at that component's position.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[AddComponentMenu("")]
public class UIAudioBaseInternal : MonoBehaviour
{
	/// <summary>
	/// Last instance to run Awake wins; earlier ones are no longer reachable through the static
	/// methods.
	/// </summary>
	protected static UIAudioBaseInternal Instance;

	public AudioClip CloseWindow;

	public AudioClip Error;

	public AudioClip OpenPrompt;

	public AudioClip ButtonClick;

	public AudioClip IMNotification;

	private void Awake()
	{
		UIAudioBaseInternal.Instance = this;
	}

	public static void PlayCloseWindow()
	{
		// Unity's overloaded null check also skips playback when the instance was destroyed, so
		// calls before any Awake are silent no-ops.
		if (UIAudioBaseInternal.Instance != null)
		{
			// PlayClipAtPoint spawns a temporary audio source, so overlapping calls each play
			// independently rather than cutting one another off.
			AudioSource.PlayClipAtPoint(UIAudioBaseInternal.Instance.CloseWindow, UIAudioBaseInternal.Instance.transform.position);
		}
	}

	public static void PlayError()
	{
		if (UIAudioBaseInternal.Instance != null)
		{
			AudioSource.PlayClipAtPoint(UIAudioBaseInternal.Instance.Error, UIAudioBaseInternal.Instance.transform.position);
		}
	}

	public static void PlayOpenPrompt()
	{
		if (UIAudioBaseInternal.Instance != null)
		{
			AudioSource.PlayClipAtPoint(UIAudioBaseInternal.Instance.OpenPrompt, UIAudioBaseInternal.Instance.transform.position);
		}
	}

	public static void PlayButtonClick()
	{
		if (UIAudioBaseInternal.Instance != null)
		{
			AudioSource.PlayClipAtPoint(UIAudioBaseInternal.Instance.ButtonClick, UIAudioBaseInternal.Instance.transform.position);
		}
	}

	public static void PlayAchievementSound()
	{
	}

	public static void PlayIMAlert()
	{
		if (UIAudioBaseInternal.Instance != null)
		{
			AudioSource.PlayClipAtPoint(UIAudioBaseInternal.Instance.IMNotification, UIAudioBaseInternal.Instance.transform.position);
		}
	}

	public static void PlayPurchaseSound()
	{
	}
}
