/*
 * Region load reply under a LoadRegionResponse root, with several fields mapped to differently
 * named elements.
 */
using System;
using System.Xml.Serialization;

[Serializable]
[XmlRootAttribute("LoadRegionResponse")]
public class Region
{
	/// <summary>
	/// ID reads BackgroundID, URL reads BackgroundUrl, ServerAddress reads RegionIP and ServerPort
	/// reads RegionPort.
	/// </summary>
	[XmlElementAttribute("BackgroundID")]
    public int ID;

    public int RequestID;

	[XmlElementAttribute("BackgroundUrl")]
	public string URL;

	[XmlElementAttribute("Landmark")]
	public string Landmark;

	[XmlElementAttribute("RegionIP")]
	public string ServerAddress;

	[XmlElementAttribute("RegionPort")]
	public int ServerPort;

    public string UrlSlug;
    public int RegionID;
    public int ThemeID;
    public string Name;
    public string PreviewImage;
    public string Logo;
    public uint OwnerID;
    public int Likes;
    public int Visits;
    public int Votes;
    public int FurnitureScore;
    public int Memory;
    public int MaxFileSize;
    public int UsedFileSize;
    public int TemplateFileSize;
    public int CurrentAvatars;
    public string Description;
    public int Voip;

    /// <summary>
    /// Starts at 100 and keeps that value when the XML has no MaxAvatars element.
    /// </summary>
    public int MaxAvatars = 100;
}
