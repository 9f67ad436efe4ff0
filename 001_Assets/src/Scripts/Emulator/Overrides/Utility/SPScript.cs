using System.Collections.Generic;
using UnityEngine;

// Entry scripts of user content spawned as networked objects: SP2Script gets its start parameters in Load,
// an SPScript is started and then given them.
public abstract class SP2Script : MonoBehaviour
{
    public abstract void Load(IDictionary<object, object> startParameters);
}

public abstract class SPScript : MonoBehaviour
{
    protected IDictionary<object, object> StartParameters;

    public abstract void Start();

    public void SetStartParameters(IDictionary<object, object> startParameters)
    {
        StartParameters = startParameters;
    }
}
