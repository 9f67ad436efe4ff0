/*
 * Nudges a piece of furniture against a nearby surface. With surface snapping on, it casts rays
 * from the main collider's bounds centre along the collider's forward, back, left and right. It
 * takes the first hit on another hierarchy closer than 0.5 units, turns the item to face along the
 * hit normal using yaw only, and moves it toward the hit point. With node snapping on, it collects
 * the item's child snap nodes and stores the item in the ignore list. The static buffers and lists
 * are reused across calls.
 */
using System.Collections.Generic;
using UnityEngine;

public static class SnapPlacer
{
    private static bool _snapToNearbySurfaces;
    public static bool SnapToNearbySurfaces
    {
        get { return _snapToNearbySurfaces; }
        set { _snapToNearbySurfaces = value; }
    }

    private static bool _snapToNodes;
    public static bool SnapToNodes
    {
        get { return _snapToNodes; }
        set { _snapToNodes = value; }
    }

    /// <summary>
    /// Holds at most 32 hits per ray; RaycastNonAlloc drops any beyond that.
    /// </summary>
    private static readonly RaycastHit[] HitBuffer = new RaycastHit[32];
    private static readonly List<RoomSnapNodeBaseInternal> NodeList = new List<RoomSnapNodeBaseInternal>();
    /// <summary>
    /// Starts with one null slot so index 0 can be overwritten with the current item.
    /// </summary>
    private static readonly List<GameObject> IgnoreList = new List<GameObject> { null };

    public static void SnapItem(RoomFurnitureBaseInternal furniture)
    {
        if (furniture == null)
            return;
        if (furniture.MainCollider == null)
            return;

        var col = furniture.MainCollider;

        if (SnapToNearbySurfaces)
        {
            var directions = new[]
            {
                -col.transform.forward, 
                col.transform.forward, 
                -col.transform.right,
                col.transform.right,
            };
        
            var point = col.bounds.center;
        
            RaycastHit? found = null;

            foreach (var direction in directions)
            {
                bool breakOut = false;
                // RaycastNonAlloc returns hits in no particular order, so the chosen hit is the
                // first one in buffer order under 0.5 units, not necessarily the nearest.
                int hitC = Physics.RaycastNonAlloc(point, direction, HitBuffer);
 
                for (int i = 0; i < hitC; ++i)
                {
                    // Hits on any collider under the same root as the item are skipped, so it
                    // never snaps to itself.
                    if (HitBuffer[i].collider.transform.root == col.transform.root)
                        continue;

                    if (HitBuffer[i].distance < 0.5f)
                    {
                        found = HitBuffer[i];
                        breakOut = true;
                        break;
                    }
                }

                if (breakOut)
                    break;
            }

            if (found != null)
            {
                // Only the yaw of the normal's look rotation is kept, so the item stays upright
                // even against a sloped surface.
                var newRot = Quaternion.LookRotation(found.Value.normal);

                newRot = Quaternion.Euler(0f, newRot.eulerAngles.y, 0f);

                furniture.transform.rotation = newRot;

                // closeDist is the gap between the hit point and the nearest point on the item's
                // bounds. Moving by closeDist - 0.05 leaves about 0.05 units of clearance; e.g. a
                // 0.3 gap moves the item 0.25.
                var closttPoint = col.ClosestPointOnBounds(found.Value.point);
                var closeDist = Vector3.Distance(found.Value.point, closttPoint);

                // The target keeps the item's current height, so snapping only moves it
                // horizontally.
                var desiredPos = new Vector3(found.Value.point.x, furniture.transform.position.y, found.Value.point.z);

                if (!furniture.transform.position.InRange(desiredPos, 0.05f))
                {
                    furniture.transform.position = Vector3.MoveTowards(furniture.transform.position, desiredPos, closeDist - 0.05f);
                }
            }
        }

        if (SnapToNodes)
        {
            NodeList.Clear();
            furniture.GetComponentsInChildren(NodeList);

            IgnoreList[0] = furniture.gameObject;

            foreach (var node in NodeList)
            {
            }
        }
    }
}
