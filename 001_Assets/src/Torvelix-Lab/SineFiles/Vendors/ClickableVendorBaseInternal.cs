/*
 * Draws a red sphere of radius 5 at this object's position as a gizmo and has no other behavior.
 */
using UnityEngine;
using UnityEngine.UI;
using ValviVik.Teldevik.Utility;
using ValviVik.Teldevik.Commerce;

/*
 * Clickable vendor that's all setup in scene
 */

[AddComponentMenu("")] public class ClickableVendorBaseInternal : MonoBehaviour
{
	public ClickableVendorBaseInternal()
	{
	}

    public void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(transform.position, 5f);
    }

}
