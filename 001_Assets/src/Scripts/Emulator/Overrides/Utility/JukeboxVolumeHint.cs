/*
 * Marks a jukebox location for the music player. When the feature is not locked, Start adds the
 * hint to a shared static list and shows the jukebox window for its category. The player reads the
 * list every frame to scale music by camera distance. Gizmos show the distances where the fade
 * begins and ends.
 */
using System.Collections.Generic;
using App;
using UnityEngine;

[AddComponentMenu("")]
public class JukeboxVolumeHintBaseInternal : MonoBehaviour
{
    public static List<JukeboxVolumeHintBaseInternal> Jukeboxes = new List<JukeboxVolumeHintBaseInternal>();

    public string MusicCategory;
    /// <summary>
    /// The volume falls linearly from full at MinDistance to zero at MaxDistance.
    /// </summary>
    public float MinDistance = 20;
    public float MaxDistance = 50;
    public float Volume = 1;

    public void Start()
    {
        if (PlatformChecks.IsFeatureLocked())
        {
            // Returns before registering, so the player never scales its volume for this hint.
            return;
        }

        Jukeboxes.Add(this);
        if (string.IsNullOrEmpty(MusicCategory))
        {
            // A null category is turned into an empty string before it is logged and passed to the
            // window.
            MusicCategory = "";
        }
        Debug.Log("JukeboxVolumeHint: Starting Jukebox. Category is " + MusicCategory);
        if (UIManager.JukeboxWin != null)
        {
            UIManager.JukeboxWin.Show(MusicCategory);
        }
    }

    public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position, MinDistance);
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(transform.position, MaxDistance);
        Gizmos.color = Color.white;
    }
}
