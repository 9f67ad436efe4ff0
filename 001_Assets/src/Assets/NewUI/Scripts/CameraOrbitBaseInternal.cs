using UnityEngine;

// Marks a camera as orbiting a preview; PreviewControlBaseInternal moves it.
[AddComponentMenu("")]
public class CameraOrbitBaseInternal : MonoBehaviour
{
}
