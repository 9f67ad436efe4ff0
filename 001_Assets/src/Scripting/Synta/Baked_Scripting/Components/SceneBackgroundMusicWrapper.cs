/*
 * Lets scripts start, stop and enable a scene's background music component by forwarding to it.
 * The stream methods hand the URL on unchanged, and URL reads back the component's Server value.
 */
using TeldeVik.Scripting.Types;
using UnityEngine;
// ReSharper disable ConvertPropertyToExpressionBody

namespace TeldeVik.Scripting.Components {
    // Component: SSceneBackgroundMusic
    public class SSceneBackgroundMusic {
        private SceneBackgroundMusicBaseInternal _target;

        internal SSceneBackgroundMusic(SceneBackgroundMusicBaseInternal target) {
            this._target = target;
        }

        public bool Enabled {
            get => _target.enabled;
            set => _target.enabled = value;
        }

        public void Play() => _target.Play();

        public void PlayMP3Stream(string url) => _target.PlayMP3Stream(url);

        public void PlayVorbisStream(string url) => _target.PlayVorbisStream(url);

        public void Stop() => _target.Stop();

        public string URL => _target.Server;
    }
}
