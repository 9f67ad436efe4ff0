/*
 * XML shape for one FAQ category: a title plus repeated Item elements.
 */
using System;
using System.Xml.Serialization;

[Serializable]
[XmlTypeAttribute(AnonymousType = true)]
public class FAQCategory
{

    public string Title;

    [XmlElementAttribute("Item")]
    public FAQCategoryItem[] Item;
}
