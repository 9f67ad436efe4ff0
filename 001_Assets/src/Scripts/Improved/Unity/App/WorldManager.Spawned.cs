using System.Collections.Generic;
using UnityEngine;

namespace App
{
    internal static partial class WorldManager
    {
        // A networked object spawned for a player: it is tracked under that player and removed with the scene.
        internal static void TrackPlayerObject(uint playerId, GameObject spawned)
        {
            List<Object> owned;
            if (!trackedObjects.TryGetValue(playerId, out owned))
            {
                trackedObjects[playerId] = owned = new List<Object>();
            }
            owned.Add(spawned);
        }
    }
}
