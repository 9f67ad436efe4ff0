using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pad that keeps a vehicle ready: when its vehicle is taken, a new one is put on the pad.
/// </summary>
[AddComponentMenu("")]
public class VehicleRespawnBaseInternal : MonoBehaviour
{
    public BaseVehicleBehaviourBaseInternal VehiclePrefab;

    // The vehicle taken by each player from this pad.
    private readonly Dictionary<uint, BaseVehicleBehaviourBaseInternal> _taken = new Dictionary<uint, BaseVehicleBehaviourBaseInternal>();

    public void VehicleTaken(BaseVehicleBehaviourBaseInternal vehicle)
    {
        _taken[Session.AvatarID] = vehicle;
        if (VehiclePrefab != null)
        {
            BaseVehicleBehaviourBaseInternal fresh = Instantiate(VehiclePrefab, transform.position, transform.rotation);
            fresh.SpawnPad = this;
        }
    }

    public void DestroyVehicle(uint playerId)
    {
        _taken.Remove(playerId);
    }
}
