using UnityEngine;

namespace TeldeVik.Scripting.Components
{
    /// <summary> 
    /// Volume - Represents control over an embedded video that can be placed in virtual space.
    /// </summary>
    public class SEmbeddedVideo
    {
        /// <summary>
        /// The underlying script owner in unity of this embedded video.
        /// </summary>
        private EmbeddedVideoBaseInternal video;

        /// <summary>
        /// The Default Construct used by the runtime for setting its script component.
        /// </summary>
        internal SEmbeddedVideo(EmbeddedVideoBaseInternal target)
        {
            // Sets the underlying component value from the runtime.
            video = target;
        }

        /// <summary>
        /// Gets or sets the url for the embedded video stream.
        /// </summary>
        public string URL
        {
            get
            {
                return video.URL;
            }
            set
            {
                video.URL = value;
                // Stops the player from playing after url change.
                video.Stop();
            }
        }

        /// <summary>
        /// Call this method to actually start the respective video playback stream.
        /// </summary>
        public void Play()
        {
            video.Play();
        }

        /// <summary>
        /// Call this method to stop the the current playback.
        /// </summary>
        public void Stop()
        {
            video.Stop();
        }
    }
}
