/*
 * Gives each object a cull importance level and two display radii, and draws them as wire spheres
 * when the object is selected in the editor: white for the minimum radius, gray for the maximum.
 */
using UnityEngine;

[AddComponentMenu("")]
public class CullableBaseInternal : MonoBehaviour
{
    public enum CullImportance
    {
        VeryImportant,
        Important,
        Normal,
        Unimportant,
        VeryUnimportant
    }

    public CullImportance SignificanceInScene;

    public float MinimumDisplayRadius = 30.0f;
    public float MaximumDisplayRadius = 100.0f;

    public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere(transform.position, MinimumDisplayRadius);
        Gizmos.color = Color.gray;
        Gizmos.DrawWireSphere(transform.position, MaximumDisplayRadius);
        Gizmos.color = Color.white;
    }
}
