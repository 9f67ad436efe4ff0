using System.Linq;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

[AddComponentMenu("")]
public class ReflectionProbePackagerBaseInternal : MonoBehaviour
{
    public Texture StoredMap;

    public void Awake()
    {
        ((ReflectionProbe)this.GetComponent(typeof(ReflectionProbe))).customBakedTexture = this.StoredMap;
    }

#if UNITY_EDITOR
    [MenuItem("Space/Tools/Export/Setup Reflection Probes for Export")]
#endif
    public static void SetupProbes()
    {
        var toDestroy = (ReflectionProbePackagerBaseInternal[])FindObjectsOfType(typeof(ReflectionProbePackagerBaseInternal));
        
        foreach (var dest in toDestroy)
        {
            if (Application.isEditor) { if (!Application.isPlaying) { DestroyImmediate(dest); continue; } }
            Destroy(dest);
        }

        var probesToAdd = FindObjectsOfType<GameObject>().Where(a => a.GetComponent<ReflectionProbe>() != null);
        foreach (var probe in probesToAdd)
        {
            var probeComp = probe.GetComponent<ReflectionProbe>();
            if (probeComp.customBakedTexture != null) continue;

            var packager = probe.AddComponent<ReflectionProbePackagerBaseInternal>();
            packager.StoredMap = probeComp.bakedTexture;
        }
    }
}
