/*
 * Trigger volumes that override physics gravity while something is inside them. Zones that have
 * been entered are kept in one static list shared by all zones. Each enter or exit re-runs
 * RecalculateGravity, which takes gravity from the highest-Priority zone in the list, or restores
 * PhysicsConstants.Gravity when the list is empty. ResetScene empties the list.
 */
using System.Collections.Generic;
using System.Linq;
using App;
using UnityEngine;

[AddComponentMenu("")]
public class GravityZoneBaseInternal : MonoBehaviour
{
    public int Priority;
    public Vector3 LocalGravity;

    protected static List<GravityZoneBaseInternal> Zones = new List<GravityZoneBaseInternal>();

    public void OnTriggerEnter(Collider c) {
        PhysicsConstants.SetGravity(LocalGravity);
        if (!Zones.Contains(this)) {
            Zones.Add(this);
        }
        RecalculateGravity();
    }

    public void OnTriggerExit(Collider c) {
        if (Zones.Contains(this)) {
            Zones.Remove(this);
        }
        RecalculateGravity();
    }

    public static void ResetScene() {
        Zones.Clear();
        PhysicsConstants.SetGravity(PhysicsConstants.Gravity);
    }

    protected void RecalculateGravity() {
        if (Zones.Count == 0) {
            PhysicsConstants.SetGravity(PhysicsConstants.Gravity);
            return;
        }

        // If zones with priorities 1 and 5 are in the list, the priority-5 zone wins; because the
        // LINQ sort is stable, the zone that entered first wins a tie.
        var zone = Zones.OrderByDescending(a => a.Priority).First();
        PhysicsConstants.SetGravity(zone.LocalGravity);
    }
}
