/*
 * Plays jukebox music from a URL through one lazily created GameObject with an AudioSource. Play
 * starts PlayRoutine, which takes a request made earlier by Preload, or else opens a new one, then
 * streams or fully downloads the clip. Every frame, Update resets the volume from GlobalSettings
 * and scales it by the nearest registered JukeboxVolumeHint. When no hints are registered, the
 * music plays at the full setting.
 */
using System.Collections;
using System.Collections.Generic;
using App;
using UnityEngine;
using System.Linq;

[AddComponentMenu("")]
public class JukeboxMusicPlayerBaseInternal : MonoBehaviour
{
    protected static JukeboxMusicPlayerBaseInternal _instance;
    /// <summary>
    /// Lazy singleton: the first read builds the object, adds the AudioSource and the player
    /// component, and routes output to the music mixer when an AudioManager exists.
    /// </summary>
    public static JukeboxMusicPlayerBaseInternal Instance
    {
        get
        {
            if (_instance == null)
            {
                var go = new GameObject("Jukebox Music Player");
                var src = go.AddComponent<AudioSource>();
                src.rolloffMode = AudioRolloffMode.Linear;
                // With linear rolloff, the source is at full volume within 500 units and silent
                // from 501 units on.
                src.minDistance = 500;
                src.maxDistance = 501;
                src.volume = GlobalSettings.MusicVolume;
                if (AudioManagerBaseInternal.Instance != null)
                {
                    src.outputAudioMixerGroup = AudioManagerBaseInternal.Instance.MusicMixer;
                }
                var player = go.AddComponent<JukeboxMusicPlayerBaseInternal>();
                player.Source = src;
                _instance = player;
            }
            return _instance;
        }
    }
    protected AudioSource Source;

    /// <summary>
    /// Requests started by Preload, keyed by URL; PlayRoutine removes each one when it uses it.
    /// </summary>
    private Dictionary<string, WWW> _preloads = new Dictionary<string, WWW>();

    protected void Update()
    {
        // The volume is reset from the setting before the scaling below, so the multiplication
        // does not build up from frame to frame.
        Source.volume = GlobalSettings.MusicVolume;

        if (JukeboxVolumeHintBaseInternal.Jukeboxes.Count > 0)
        {
            if (JukeboxVolumeHintBaseInternal.Jukeboxes.Any(a => a == null))
            {
                // Hints whose objects were destroyed compare equal to null and are dropped; if
                // none are left, the volume stays at the full setting.
                int removed = JukeboxVolumeHintBaseInternal.Jukeboxes.RemoveAll(a => a == null);
                if (JukeboxVolumeHintBaseInternal.Jukeboxes.Count == 0)
                {
                    return;
                }
            }

            // Each hint gives (1 - InverseLerp(Min, Max, distance)) * Volume, and the loudest hint
            // wins. Example: Min 20, Max 50, camera 35 away gives 1 - 0.5 = 0.5; 20 or closer
            // gives 1, and 50 or farther gives 0.
            float closeness = JukeboxVolumeHintBaseInternal.Jukeboxes.Max(a =>
                (1f - Mathf.InverseLerp(a.MinDistance, a.MaxDistance,
                    Vector3Utils.Distance(a.transform.position, CameraManager.MainCamera.transform.position))) * a.Volume);
            Source.volume *= closeness;
        }
    }

    public void Play(string url, float offset)
    {
        if (!string.IsNullOrEmpty(url))
        {
            url = AppBootstrap.FixJukeboxLink(url);
            Debug.Log("JukeboxMusicPlayer - music url: " + url);
            var coro = StartCoroutine(PlayRoutine(url, offset));
        }
        else
        {
            Debug.LogWarning("JukeboxMusicPlayer: Invalid music url.");
        }
    }

    public void Preload(string url)
    {
        // Preloading the same URL again replaces the stored request.
        _preloads[url] = AssetLoader2.GetWWW(url);
    }

    public IEnumerator PlayRoutine(string url, float offset)
    {
        if (PlatformChecks.IsFeatureLocked())
        {
            Debug.Log("Jukebox is disabled in WebGL");
            yield break;
        }

        WWW wwwMusic;
        if (_preloads.ContainsKey(url))
        {
            wwwMusic = _preloads[url];
            _preloads.Remove(url);
        }
        else
        {
            wwwMusic = AssetLoader2.GetWWW(url);
        }

        var startLoadTime = Time.time;
        var src = GetComponent<AudioSource>();

        // Zero offset: the clip is fetched with the stream flag set and plays once loadState
        // leaves Loading/Unloaded, and only if it reached Loaded.
        if (offset == 0.0f)
        {
            if (PlatformChecks.IsFeatureLocked())
            {
                yield return wwwMusic;
            }

            var uclip = wwwMusic.GetAudioClip(false, !PlatformChecks.IsFeatureLocked(), AudioType.OGGVORBIS);
            while (uclip.loadState == AudioDataLoadState.Loading || uclip.loadState == AudioDataLoadState.Unloaded)
            {
                yield return null;
            }

            if (uclip.loadState == AudioDataLoadState.Loaded)
            {
                src.clip = uclip;
                src.Play();
            }
        }
        else
        {
            // Nonzero offset: waits for the full download, then seeks past the requested offset
            // plus the load time. Example: offset 10 s with a 3 s download gives src.time = 13.
            yield return wwwMusic;

            var clip = wwwMusic.GetAudioClip(false, true);
            src.clip = clip;
            src.Play();
            src.time = Time.time - startLoadTime + offset;
        }

        yield return null;
    }

    public void Stop()
    {
        GetComponent<AudioSource>().Stop();
    }
}
