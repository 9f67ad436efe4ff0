/*
 * XML shape of an FAQ document: a FAQ root holding Category elements.
 */
using System;
using System.Xml.Serialization;

[Serializable]
[XmlRootAttribute("FAQ")]
public class FAQ
{
    [XmlElementAttribute("Category")]
    public FAQCategory[] Items;
}
