/*
 * Reads a PublicRegions root as a list of regions, each with access type, landmarks and server
 * sub-regions.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable]
[XmlRootAttribute("PublicRegions")]
public class PublicRegions : List<PublicRegion>
{}


[Serializable]
public class PublicRegion
{
    public int ID;
    public int OwnerID;

    public string Name;
    public string MapPath;
    public string PreviewPath;
    
    public int RankingScore;
    public int MaxAvatars;
    public int FileSize;
    public int Memory;

    public AccessType Access;
    
    /// <summary>
    /// Landmarks and Regions each use a wrapper named after the field, holding Landmark or Region
    /// elements.
    /// </summary>
    [XmlArrayItemAttribute("Landmark")]
    public Landmark[] Landmarks;

    [XmlArrayItemAttribute("Region")]
    public SubRegion[] Regions;
}


[System.Serializable]
	public class SubRegion
	{
		public int RegionID;
		public int Count;
		public string ServerLocation;
	}
