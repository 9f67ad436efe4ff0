using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public static class Serialization
{
    public static T ConvertNode<T>(XmlNode node) where T : class
    {
        var stm = new MemoryStream();
        var stw = new StreamWriter(stm);
        stw.Write(node.OuterXml);
        stw.Flush();
        stm.Position = 0;
        XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
        var answer = xmlSerializer.Deserialize(stm) as T;

        return answer;
    }

    /// <summary>
    /// Serializes an object to XML!
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static string XMLSerialize<T>(T value) where T : class
    {
        /* Remove all the namespaces */
        XmlSerializerNamespaces ns = new XmlSerializerNamespaces(new[] { XmlQualifiedName.Empty });
        /* Controls how XmlSerializer generates and identifies a serialization assembly. */

        
        XmlSerializer serializer = new XmlSerializer(value.GetType());
        /* Controls the characteristics of formatting and character encoding used by XmlWriter, XmlSerializer, and IXmlSerializable */
        XmlWriterSettings writerSettings = new XmlWriterSettings
        {
            /* true in order to format the document; otherwise, false. The default is false. */
            Indent = true,
            /* Omits XML declaration from output; only inner content is serialized */
            OmitXmlDeclaration = true
        };

        string result;
        /* Implements a TextWriter for writing information to a string. The information is stored in an underlying StringBuilder. */
        using (StringWriter stringWriter = new StringWriter())
        {
            using (var writer = XmlWriter.Create(stringWriter, writerSettings))
            {
                serializer.Serialize(writer, value, ns);
                result = stringWriter.ToString();
            }
        }
        return result;
    }
}
