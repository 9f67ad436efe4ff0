#if !UNITY_WEBGL || DEVELOPMENT_BUILD

using System;
using System.Linq;
using App;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[AddComponentMenu("")]
public class RemoteLoadingPrefabBaseInternal : MonoBehaviour
{
    public string ResourcePath; // To be set on runtime
    public int Version;
    public bool AddAudioToAmbient = true;

    public event Action OnSwapCompleted;
    
    public bool Loaded;
    public bool AddToStaticBatching;
    
    private static float _lastRealTimeSwap;
    
    public void Load()
    {
        if (AssetLoader.TryLoadPrefab(ResourcePath))
        {
            Loaded = true;
            Swap();
        }
        else
        {
            AssetLoader.LoadPrefab(ResourcePath, Version);
        }
    }
    
    public void Update()
    {
        if (Loaded) return;
        
        if (_lastRealTimeSwap + 0.1f < Time.realtimeSinceStartup)
        {
            if (!string.IsNullOrEmpty(ResourcePath))
            {
                if (AssetLoader.TryLoadPrefab(ResourcePath))
                {
                    _lastRealTimeSwap = Time.realtimeSinceStartup;
                    Loaded = true;
                    Swap();
                }
            }
        }
    }
    
    private void Swap()
    {
        if (string.IsNullOrEmpty(ResourcePath))
        {
            Debug.LogError(name + ": Unable to load prefab due to empty path(!)");
            return;
        }
        
        try
        {
            GameObject loaded = AssetLoader.LoadPrefab(ResourcePath,transform.position, transform.rotation);
            
            loaded.name = ResourcePath;
            loaded.transform.localScale = transform.localScale;

            if(AddAudioToAmbient)
            {
                AudioSource[] audios = loaded.GetComponentsInChildren<AudioSource>();
                foreach (var a in audios)
                {
                    if (a.outputAudioMixerGroup == null)
                    {
                        if (AudioManagerBaseInternal.Instance != null)
                        {
                            a.outputAudioMixerGroup = AudioManagerBaseInternal.Instance.AmbientMixer;
                        }
                    }
                }
            }
        }
        catch (System.Reflection.ReflectionTypeLoadException ex)
        {
            Debug.Log("Unable to load " + ResourcePath + " due to " + string.Join(", ", ex.Types.Where(a => a != null).Select(a => a.Name).ToArray()) + " not loading, specifically: " + string.Join("\n", ex.LoaderExceptions.Select(a => a?.ToString()).ToArray()));
        }

        OnSwapCompleted?.Invoke();
        OnSwapCompleted = null;
        
        Destroy(gameObject);
    }
}
#endif
