using UnityEngine;

/// <summary>
/// UI particles (e.g. the login's loading sparkles) that stop emitting and are destroyed once the last ones have faded.
/// </summary>
[AddComponentMenu("")]
public class TimedUIParticlesBaseInternal : MonoBehaviour
{
    public float FadeTime = 2f;

    public void StopAndEventuallyDestroy()
    {
        foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>())
        {
            particles.Stop();
        }
        Destroy(gameObject, FadeTime);
    }
}
