/*
 * Initialise creates the handler's GameObject the first time it is called. Start then names that
 * object and keeps it alive across scene loads, and the URL callback has an empty body.
 */
using UnityEngine;

[AddComponentMenu("")]
public class JsCallbackHandlerBaseInternal : MonoBehaviour
{
    static JsCallbackHandlerBaseInternal _instance;
    public static void Initialise()
    {
        if (_instance == null)
        {
            _instance = new GameObject().AddComponent<JsCallbackHandlerBaseInternal>();
        }
    }

    public void Start()
    {
        DontDestroyOnLoad(gameObject);
        gameObject.name = "INTERNAL_JSCallback";
    }

    public void FacebookExternalCallBack(string url)
    {
    }
}
