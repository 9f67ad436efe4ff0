using UnityEngine;

namespace ValviVik.PlayerAPI
{
    //! @addtogroup PlayerAPI
    //! @{

    //! A point in the world, in metres.
    public class Position
    {
        public float X, Y, Z;

        public Position(float x, float y, float z) { X = x; Y = y; Z = z; }

        internal Position(Transform transform) : this(transform.position.x, transform.position.y, transform.position.z) { }
    }

    //! A player, by avatar ID.
    public class PlayerID
    {
        public readonly int ID;

        public PlayerID(int id) { ID = id; }
    }

    //! @}

    internal static class Load
    {
        // Moves a transform to a script-given position.
        internal static void Location(Transform transform, Position position)
        {
            transform.position = new Vector3(position.X, position.Y, position.Z);
        }
    }
}
