/*
 * Status reply read from lowercase message and code elements.
 */
using System;
using System.Xml.Serialization;

[Serializable]
[XmlRootAttribute("Response")]
public class GenericResponse
{
    [XmlElementAttribute("message")]
    public string Message;

    [XmlElementAttribute("code")]
    public int Code;

    public bool Error
    {
        get
        {
            // Any code other than 1 counts as an error, including the default 0 when code is
            // missing.
            return Code != 1;
        }
    }
}
