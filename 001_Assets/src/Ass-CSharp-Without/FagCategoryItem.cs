/*
 * XML shape for a single FAQ entry that pairs a question with its answer.
 */
using System;
using System.Xml.Serialization;

[Serializable]
[XmlTypeAttribute(AnonymousType = true)]
public class FAQCategoryItem
{

    public string Question;

    public string Answer;
}
