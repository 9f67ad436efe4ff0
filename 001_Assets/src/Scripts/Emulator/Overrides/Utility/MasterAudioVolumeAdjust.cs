/*
 * Calls GlobalSettings.Initialise when the component starts; Update does nothing.
 */
using UnityEngine;

[AddComponentMenu("")]
public class MasterAudioVolumeAdjustBaseInternal : MonoBehaviour
{
    public void Update()
    {

    }

    public void Start()
    {
        GlobalSettings.Initialise();
    }
}
