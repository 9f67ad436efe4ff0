/*
 * Describes avatar templates for XML serialisation as ID and preview pairs, with a texture that is
 * kept only at runtime.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class AvatarTemplate
{
    #region Serialised Properties

    public int TemplateID;

    public string Preview;

    [NonSerialized]
    [XmlIgnore]
    public UnityEngine.Texture AvatarImage;

    #endregion
}

[Serializable, XmlRootAttribute("AvatarTemplates")]
public class AvatarTemplates
{
    [XmlElementAttribute("AvatarTemplate")]
    public AvatarTemplate[] Templates;
}
