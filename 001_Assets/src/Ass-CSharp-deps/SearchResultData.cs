using System;
using System.Xml.Serialization;

[Serializable]
[XmlTypeAttribute("Data")]
public class SearchResultData
{
    /// <summary>
    /// Use with Type for a Unique ID ObjectType
    /// </summary>
    public int ID;

    public SearchResultType Type;

    /// <summary>
    /// The title of the Search result.
    /// </summary>
    public string Name;

    /// <summary>
    /// If a Preview or thumbnail is specified, it will be downloaded for display. A default image representing the type will be used insead.
    /// </summary>
    public string PreviewUrl;

    /// <summary>
    /// A valid description of the user, object or building.
    /// </summary>
    public string Description;

    /// <summary>
    /// The owner of the object, or the theme of the building.
    /// </summary>
    public string Category;
}
