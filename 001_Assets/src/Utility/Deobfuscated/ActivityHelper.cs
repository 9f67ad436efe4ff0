/*
 * Static helpers for scene objects that share no state. They recognize the player by its
 * components, compare a float with zero within a 1e-6 tolerance, find a child anywhere below a
 * transform by name, and walk a hierarchy to list children or assign a layer to every object in
 * it.
 */
using UnityEngine;

public class ActivityHelper
{
    /// <summary>
    /// True only when obj exists and carries both a CharacterController and an
    /// AvatarControllerBaseInternal; null returns false.
    /// </summary>
    public static bool IsPlayerObject(GameObject obj)
    {
        bool result = false;
        if (obj != null && obj.GetComponent<CharacterController>() != null && obj.GetComponent<AvatarControllerBaseInternal>() != null)
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Returns 1 above 1e-6, -1 at or below -1e-6, and 0 in between; for example, 0.0000005 gives 0
    /// and 0.00001 gives 1. NaN fails every test and falls through to 0.
    /// </summary>
    public static int CompareZero(float fValue)
    {
        if (fValue - 0f > 1e-6f)
        {
            return 1;
        }

        if (fValue - 0f <= 1e-6f && fValue - 0f >= -1e-6f)
        {
            return 0;
        }

        if (fValue - 0f <= -1e-6f)
        {
            return -1;
        }

        return 0;
    }

    /// <summary>
    /// Depth-first and pre-order: each child's name is checked before its subtree is searched, so
    /// the first match in child order wins. mod itself is never compared, and null is returned when
    /// nothing matches.
    /// </summary>
    public static GameObject FindChildObject(string partName, Transform mod, string partPath)
    {
        var result = null as UnityEngine.GameObject;
        if (partPath == null)
        {
            partPath = mod.name;
        }

        if (mod.childCount > 0)
        {
            int i = 0;
            while (i < mod.childCount)
            {
                Transform child = mod.GetChild(i);
                if (child.name == partName)
                {
                    result = child.gameObject;
                    break;
                }

                result = FindChildObject(partName, child, partPath + "/" + child.name);
                if (result != null)
                {
                    break;
                }

                i++;
            }
        }

        return result;
    }

    /// <summary>
    /// Returns null, not an empty array, when parent has no children, so callers must check before
    /// indexing.
    /// </summary>
    public static Transform[] GetChilds(Transform parent)
    {
        UnityEngine.Transform[] array = null;
        if (parent.childCount != 0)
        {
            array = new Transform[parent.childCount];
            int i = 0;
            while (i < parent.childCount)
            {
                array[i] = parent.GetChild(i);
                i++;
            }
        }

        return array;
    }

    public static void SetLayerRecursively(GameObject obj, int newLayer)
    {
        if (null == obj)
        {
            return;
        }
        obj.layer = newLayer;
        System.Collections.IEnumerator enumerator = obj.transform.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                Transform transform = (Transform)enumerator.Current;
                if (!(null == transform))
                {
                    SetLayerRecursively(transform.gameObject, newLayer);
                }
            }
        }
        finally
        {
            System.IDisposable disposable = enumerator as System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
    }
}
