using System;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine;
using System.Linq;

#if UNITY_EDITOR
using UnityEditor;
#endif
using System.Collections.Generic;

[Serializable]
public class LightmapInfo : ScriptableObject
{
    public const string AssetName = "LightMapData";

    public LightProbes Probes;
    public ColorSpace ColorSpace;
    public Texture2D[] LightmapTextures;
    public LightmapsMode Mode;
}

[AddComponentMenu("")]
public class LightmapPackagerBaseInternal : MonoBehaviour
{
    [System.Serializable]
    public class LightmapPackage
    {
        public Renderer Renderer;
        public int LightmapIdx;
        public Vector4 LightmapOffset;
    }

    public LightmapPackage[] Data = new LightmapPackage[0];

    public void Start()
    {
        StartCoroutine(WaitRoutine());
    }

    /// <summary>
    /// Applies stored lightmap data to the renderers, then removes this component.
    /// </summary>
    private IEnumerator WaitRoutine()
    {
        foreach (var obj in Data)
        {
            obj.Renderer.lightmapIndex = obj.LightmapIdx;
            obj.Renderer.lightmapScaleOffset = obj.LightmapOffset;
            obj.Renderer.gameObject.isStatic = true;
        }
        Destroy(this);
        yield return null;
    }

    /// <summary>
    /// Debug helper. Destroys all lightmap packager components in the scene.
    /// </summary>
#if UNITY_EDITOR
    [MenuItem("Space/Tools/Export/Clear Lightmaps")]
#endif
    public static void DestroySettings()
    {
        var comps = GameObject.FindObjectsOfType<LightmapPackagerBaseInternal>();
        foreach (var c in comps)
        {
            if (Application.isEditor)
            {
                if (!Application.isPlaying)
                {
                    DestroyImmediate(c);
                    continue;
                }
            }
            Destroy(c);
        }
    }

    /// <summary>
    /// Debug helper. Adds lightmap data to objects for export.
    /// </summary>
#if UNITY_EDITOR
    [MenuItem("Space/Tools/Export/Setup Lightmaps for Export")]
#endif
    public static void ResetSettings()
    {
        DestroySettings();

        var rootObjects = GameObject.FindObjectsOfType<GameObject>().Where(delegate (GameObject go) { return go.transform.parent == null; }).Where(delegate (GameObject go) { return go.GetComponentInChildren<Renderer>() != null; });
        foreach (var root in rootObjects)
        {
            LightmapPackagerBaseInternal comp = null;

            var children = root.GetComponentsInChildren<Renderer>();
            foreach (var child in children)
            {
                var isStatic = false;

#if UNITY_EDITOR
                isStatic = GameObjectUtility.AreStaticEditorFlagsSet(child.gameObject, StaticEditorFlags.LightmapStatic);
#endif


                if (isStatic)
                {
                    if (comp == null)
                    {
                        comp = root.AddComponent<LightmapPackagerBaseInternal>();
                    }


                    var xd = comp.Data.ToList();
                    xd.Add(new LightmapPackage() { Renderer = child, LightmapIdx = child.lightmapIndex, LightmapOffset = child.lightmapScaleOffset });
                    comp.Data = xd.ToArray();
                }
            }
        }
    }
}
