/*
 * Plays URL on a VideoPlayer, reusing the object's own or adding one on the first Play; each Play
 * reapplies URL and Loop.
 */
using UnityEngine;
using UnityEngine.Video;

[AddComponentMenu("")]
public class EmbeddedVideoBaseInternal : MonoBehaviour
{
    public string URL;
    public bool Loop = true;

    private VideoPlayer _player;

    public void Play()
    {
        if (_player == null)
        {
            _player = GetComponent<VideoPlayer>();
            if (_player == null)
                _player = gameObject.AddComponent<VideoPlayer>();
        }
        _player.url = URL;
        _player.isLooping = Loop;
        _player.Play();
    }

    public void Stop()
    {
        // Before the first Play no player is cached, so this does nothing.
        if (_player != null)
            _player.Stop();
    }
}
