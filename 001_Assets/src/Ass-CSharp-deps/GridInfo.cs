/*
 * Grid settings read from XML, two strings of grid IDs derived from the lock flag, and feature
 * toggles that start at 1.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class GridInfo
{
    public int ID;
    
    public string Name;
    
    public string Admins;

    public int Lock;

    public string LoginSceneUrl;

    public string BackgroundUrl;

    public string SiteUrl;

    public int Defaultbgid;

    public GridCustomization Customization;
    
    public string AccessedGrids
    {
        get
        {
            // A locked grid yields only its own ID; an unlocked one also lists grid 0, so ID 5
            // unlocked gives "5,0" and locked gives "5".
            if (this.Lock != 0)
            {
                return this.ID.ToString();
            }

            return this.ID.ToString() + ",0";
        }
    }

    public string AccessedGrid
    {
        get
        {
            // Gives the grid's own ID only when locked; any unlocked grid gives "0", for example
            // ID 5 unlocked gives "0".
            if (this.Lock != 0)
            {
                return this.ID.ToString();
            }

            return "0";
        }
    }
}


[Serializable]
    public partial class GridCustomization
    {
        /// <summary>
        /// Each toggle starts at 1, so any flag missing from the XML keeps the value 1.
        /// </summary>
        public int Currency = 1;
        public int Chat = 1;
        public int Hotbar = 1;
        public int Friends = 1;
        public int Explore = 1;
        public int Quests = 1;
        public int Inventory = 1;
        public int Outfit = 1;
        public int Home = 1;
        public int Shop = 1;
        public int Auction = 1;
        public int Help = 1;
        public int Community = 1;
    }
