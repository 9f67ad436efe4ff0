// Stand-in for the outside library AtmosphericScattering: only the members the project calls, written from its callers.
using UnityEngine;

// Camera effect of the scattering sample; Active switches it (nothing is rendered in the stand-in).
public class AtmosphericScattering : MonoBehaviour
{
    public bool Active
    {
        get { return enabled; }
        set { enabled = value; }
    }
}
