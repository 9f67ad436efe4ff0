using UnityEngine;
using UnityEngine.SceneManagement;

#if UNITY_EDITOR
using UnityEditor;
#endif

/// <summary>
/// Enumerate scene object used for streaming/instancing model data.
/// </summary>
[System.Serializable]
public class EnumerateSceneObject
{
    /// <summary>
    /// Position to instantiate at.
    /// </summary>
    public Vector3 Position;

    /// <summary>
    /// Scale to apply to model.
    /// </summary>
    public Vector3 Scale;

    /// <summary>
    /// Rotation to instantiate at.
    /// </summary>
    public Quaternion Rotation;

    /// <summary>
    /// Required for minimum universe functioning? Will always download before being instantiated.
    /// </summary>
    public bool Required;

    /// <summary>
    /// URL to load model data from.
    /// </summary>
    public string URL;

    /// <summary>
    /// Was this object flagged for static batching.
    /// </summary>
    public bool BatchingStatic;

    /// <summary>
    /// If true, will only cache on devices with high-bandwidth caching.
    /// </summary>
    public bool CachedPlatformsOnly = false;

    internal bool HasLoaded = false;
}

[AddComponentMenu("")]
public class DynamicLoadingControlBaseInternal : MonoBehaviour
{
    internal static GUIStyle LabelLargeStyle;

    public int ForcedClusterID = 0;

    [Comment("Priority - Higher is higher priority. Lower will load later. Negative values are OK.")]
    public float PriorityOffset = 0.0f;

    public bool RequiredDownload = false;

    [Comment("If true, will only be downloaded on high-bandwidth caching clients (Desktop, iPad, etc.)")]
    public bool CachablePlatformsOnly = false;

    /// <summary>
    /// Draws a warning label if widget is not root transform (and parented)
    /// </summary>
    public void OnDrawGizmos()
    {
#if UNITY_EDITOR
        if (LabelLargeStyle == null)
        {
            LabelLargeStyle = new GUIStyle()
            {
                alignment = TextAnchor.MiddleCenter,
                contentOffset = Vector2.zero,
                padding = new RectOffset(0, 0, 0, 0),
                margin = new RectOffset(0, 0, 0, 0),
                fontSize = 26,
                normal = new GUIStyleState() { textColor = Color.white }
            };
        }
        if (this.transform.parent != null)
        {
            Handles.Label(this.transform.position, this.name + "\n*** NOT ROOT OBJECT ***\nFor manual loading control, please\nmake this a root object in the scene.\nIt will have no effect otherwise.", LabelLargeStyle);
        }
#endif
    }

    /// <summary>
    /// Draws the loading priority label if selected.
    /// </summary>
    public void OnDrawGizmosSelected()
    {
#if UNITY_EDITOR
        if (LabelLargeStyle == null)
        {
            LabelLargeStyle = new GUIStyle()
            {
                alignment = TextAnchor.MiddleCenter,
                contentOffset = Vector2.zero,
                padding = new RectOffset(0, 0, 0, 0),
                margin = new RectOffset(0, 0, 0, 0),
                fontSize = 26,
                normal = new GUIStyleState() { textColor = Color.white }
            };
        }
        Handles.color = Color.white;
        if (PriorityOffset > 1)
            Handles.color = Color.yellow;
        if (PriorityOffset > 2)
            Handles.color = Color.red;
        if (PriorityOffset < 0)
            Handles.color = Color.green;
        if (PriorityOffset < -1)
            Handles.color = Color.blue;

        if (RequiredDownload)
        {
            Handles.Label(this.transform.position, "Required", LabelLargeStyle);
            return;
        }
        if (ForcedClusterID > 0)
        {
            Handles.Label(this.transform.position, "Cluster\n" + ForcedClusterID, LabelLargeStyle);
            return;
        }

        if (PriorityOffset != 0)
        {
            Handles.Label(this.transform.position, "Priority Offset\n" + PriorityOffset, LabelLargeStyle);
        }
#endif
    }
}
