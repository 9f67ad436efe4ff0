using UnityEngine;
using App;
using ValviVik.Teldevik.NewUI.Information;

namespace ValviVik.PlayerAPI
{
    //! @addtogroup PlayerAPI
    //! @{
    //! @addtogroup WorldLib World, Region and Landmark access
    //! @{

    //! Static class for accessing local world state and information, including region, instance IDs and landmarks.
    public static class World
    {
        public static bool Preview => true;

        //! Returns the number of seconds since the current instance was started.
        public static float LocalTime => Time.time;

        //! Returns the number of seconds since the last frame.
        public static float DeltaTime => Time.deltaTime;

        //! Returns an integer representing a unique ID for the current region instance. This value is different for each instance of the same region open simultaneously.
        public static int InstanceID => Preview ? 1 : WorldManager.GetInstanceId();

        //! Returns an integer representing a unique ID for the current region. Each region has a unique ID, such that all users connecting to the same region will have this value set to the same integer _amongst themselves_
        public static int RegionID => Preview ? 1 : WorldManager.GetRegionId();

        //! This property returns a PlayerID corresponding to the owner of the region.
        public static PlayerID RegionOwner => new PlayerID((int)WorldManager.GetOwnerId());

        //! This property returns the name of the current region.
        public static string RegionName => Preview ? "Preview Test" : WorldManager.GetRegionName();

        //! Returns the string name for the landmark which the player is considered closest to.
        public static string Landmark => Preview ? "Somewhere" : UIBaseInternal.NearestLocation;
    }

    //! @}
    //! @}
}
