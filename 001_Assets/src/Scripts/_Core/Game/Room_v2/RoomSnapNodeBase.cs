/*
 * Marks a snap point with a hint and range. When it is selected in the editor, it draws a sphere
 * of radius Range coloured by hint: yellow for wall, red for floor, blue for roof, green
 * otherwise.
 */
using UnityEngine;

public class RoomSnapNodeBaseInternal : MonoBehaviour
{
    
    public SnapNodeHint Hint;
    public float Range = 0.3f;

    // Displays where a node is
    public void OnDrawGizmosSelected()
    {
        switch (Hint)
        {
            case SnapNodeHint.Wall:
                Gizmos.color = Color.yellow;
                break;
            case SnapNodeHint.Floor:
                Gizmos.color = Color.red;
                break;
            case SnapNodeHint.Roof:
                Gizmos.color = Color.blue;
                break;
            default:
                Gizmos.color = Color.green;
                break;
        }
        Gizmos.DrawSphere(this.transform.position, Range);
    }
}
