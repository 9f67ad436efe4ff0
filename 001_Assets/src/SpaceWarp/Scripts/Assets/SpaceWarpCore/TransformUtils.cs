/*
 * Extension helpers for Unity hierarchies that reset a transform to its parent's local origin,
 * find a descendant by name, and apply a layer to an object and every object below it.
 */
using System.Linq;
using UnityEngine;

public static class TransformUtils
{
    public static void Neutralise(this Transform transform)
    {
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
    }

    public static GameObject FindInChildren(this GameObject go, string name)
    {
        try
        {
            // The search includes go itself and, by default, only active descendants, and the
            // first match in hierarchy order wins. When nothing matches, First throws
            // InvalidOperationException, which is caught and turned into null.
            return go.GetComponentsInChildren<Transform>().
                Where(a => a.name == name).
                Select(a => a.gameObject).
                First();
        }
        catch (System.InvalidOperationException)
        {
            return null;
        }
    }

    /// <summary>
    /// Sets the gameobjects and its childrens layer.
    /// </summary>
    /// <para>http://wiki.unity3d.com/index.php?title=SetLayerRecursively</para>
    /// <param name="obj"></param>
    /// <param name="newLayer"></param>
    public static void SetLayerRecursively(this GameObject obj, int newLayer)
    {
        if (null == obj)
        {
            return;
        }

        obj.layer = newLayer;

        // Enumerating a transform yields its direct children, inactive ones included, and
        // recursion then covers every deeper level.
        foreach (Transform child in obj.transform)
        {
            if (null == child)
            {
                continue;
            }
            SetLayerRecursively(child.gameObject, newLayer);
        }
    }
}
