using System;
using System.Linq;
using System.Xml.Serialization;

[Serializable]
public class CustomisablePattern
{
    
    /// <summary>
    /// If its a pattern Material it will use this to load from web. otherwise if its just a static color will just have useless data. Use the ColourSlots to then check weither to curstomize this pattern.
    /// </summary>
    public string TextureURL;

     /// <summary>
     /// The URL of an image that can be used to present a preview to the user, this is how they can select the pattern. It will be a downsampled copy of the TextureURL. If the TextureURL is empty its a color and this will be 1 x 1 in size.
     /// </summary>
    public string PreviewURL;

    /// <summary>
    /// The URL of a normal map for display. THis is optional.
    /// </summary>
    public string Normal;

    /// <summary>
    /// The ID of the pattern
    /// </summary>
    public int PatternID;

    /// <summary>
    /// Number of Customizable colors that are allowed in this pattern.
    /// </summary>
    public int ColourSlots;

}
