/*
 * Wraps a Unity GameObject so scripts can move and rotate it. Create makes a new empty GameObject
 * and wraps it, and every property reads or writes that object's transform. Location converts to
 * and from Position through Load.Location, while each per-axis property changes one component of
 * world position or Euler rotation and keeps the other two.
 */
using UnityEngine;
using App;

namespace ValviVik.PlayerAPI
{
    //! @addtogroup PlayerAPI
    //! @{
    //! @addtogroup WorldLib World, Region and Landmark access
    //! @{

    //! This class defines an object which can be moved around and rotated within the scene.
    public class WorldObject
    {
        /// <summary>
        /// Readonly, so each WorldObject stays bound to one GameObject; the internal constructor
        /// lets code in the same assembly wrap existing objects.
        /// </summary>
        internal readonly GameObject _item;

        internal WorldObject(GameObject obj) { _item = obj; }
        
        //! Allocates a new instance of the WorldObject class.
        public static WorldObject Create() { return new WorldObject(new GameObject()); }

        public Position Location
        {
            get { return new Position(_item.transform); }
            set { Load.Location(_item.transform, value); }
        }

        public float RotationX
        {
            get { return _item.transform.eulerAngles.x; }
            // Vector3 is a struct, so the whole vector is reassigned; Unity reports angles in
            // 0–360, so setting -10 reads back as 350.
            set { _item.transform.eulerAngles = new Vector3(value, _item.transform.eulerAngles.y, _item.transform.eulerAngles.z); }
        }

        public float RotationY
        {
            get { return _item.transform.eulerAngles.y; }
            set { _item.transform.eulerAngles = new Vector3(_item.transform.eulerAngles.x, value, _item.transform.eulerAngles.z); }
        }

        public float RotationZ
        {
            get { return _item.transform.eulerAngles.z;  }
            set { _item.transform.eulerAngles = new Vector3(_item.transform.eulerAngles.x, _item.transform.eulerAngles.y, value); }
        }

        public float PositionX
        {
            get { return _item.transform.position.x; }
            // Uses world-space position, so a parent's transform does not change what these values
            // mean.
            set { _item.transform.position = new Vector3(value, _item.transform.position.y, _item.transform.position.z); }
        }

        public float PositionY
        {
            get { return _item.transform.position.y; }
            set { _item.transform.position = new Vector3(_item.transform.position.x, value, _item.transform.position.z); }
        }

        public float PositionZ
        {
            get { return _item.transform.position.z; }
            set { _item.transform.position = new Vector3(_item.transform.position.x, _item.transform.position.y, value); }
        }
    }

    //! @}
    //! @}
}
