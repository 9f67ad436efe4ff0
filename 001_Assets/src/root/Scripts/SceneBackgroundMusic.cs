/*
 * Controls a background music stream by calling functions on the hosting web page through
 * Application.ExternalCall, not through Unity audio. Each method acts only while
 * PlatformChecks.IsFeatureLocked() returns true and otherwise does nothing. At start, outside the
 * editor, it plays Server in the chosen format and sets Playing. Destroying the component stops
 * the stream. AttachAudioToObject is not read here.
 */
using App;
using UnityEngine;

[AddComponentMenu("")]
public class SceneBackgroundMusicBaseInternal
    : MonoBehaviour
{
    [Header("Stream URL")]
    public string Server;

    public StreamingMusicFormat StreamFormat;

    [Header("Audio Source")]
    [Comment("If true, will use an audiosource attached to this object, instead of the global stream. Can be used to spatialise a audio stream.", 40.0f)]
    public bool AttachAudioToObject;

    /// <summary>
    /// Set only in Start; Play, Stop and OnDestroy leave it unchanged.
    /// </summary>
    [HideInInspector]
    public bool Playing;

    public SceneBackgroundMusicBaseInternal()
        {
        }

    public void Play()
    {
        if (PlatformChecks.IsFeatureLocked()) {
            // Asks the page to play without passing a URL or format.
            Application.ExternalCall("StreamPlay");
        }
    }

    public void PlayMP3Stream(string url)
    {
        if (PlatformChecks.IsFeatureLocked()) {
            // The format string tells the page which decoder to use: "mp3" here, "ogg" for Vorbis.
            Application.ExternalCall("StreamPlayURL", url, "mp3");
        }
    }

    public void PlayVorbisStream(string url)
    {
        if (PlatformChecks.IsFeatureLocked()) {
            Application.ExternalCall("StreamPlayURL", url, "ogg");
        }
    }

    public void Stop()
    {
        if (PlatformChecks.IsFeatureLocked()) {
            Application.ExternalCall("StreamStop");
        }
    }

    private void Start()
    {
        if (PlatformChecks.IsFeatureLocked()) {
            // External page calls only make sense in a built player, so the editor skips them.
            if (!Application.isEditor)
            {
                if (PlatformChecks.IsFeatureLocked()) {
                    // OggVorbis maps to "ogg"; every other format value falls back to "mp3".
                    Application.ExternalCall("StreamPlayURL", Server, StreamFormat == StreamingMusicFormat.OggVorbis ? "ogg" : "mp3");
                    Playing = true;
                }
            }
        }
    }

    private void OnDestroy()
    {
        if (PlatformChecks.IsFeatureLocked()) {
            Application.ExternalCall("StreamStop");
        }
    }

    private void Update()
    {
    }
}
