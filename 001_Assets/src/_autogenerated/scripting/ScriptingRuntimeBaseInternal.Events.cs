using System;
using App;
using UnityEngine;

public partial class ScriptingRuntimeBaseInternal
{
    internal SceneStableIDs currentSceneBundle => FindObjectOfType<SceneStableIDs>();

    internal void RunGameEvent(Action e)
    {
        EnqueueAction(e, ActionKind.Call);
    }
}

// Stable ids of the scene's own objects, set when the scene is authored.
public class SceneStableIDs : MonoBehaviour
{
    public GameObject[] Objects = new GameObject[0];
    public string[] IDs = new string[0];

    public bool hasStableIDForObject(GameObject go) => Array.IndexOf(Objects, go) >= 0;

    public string this[GameObject go] => IDs[Array.IndexOf(Objects, go)];
}
