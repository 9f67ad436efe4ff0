/*
 * Deserializes a PlayerGameItem root holding one game item, passing both format types through to
 * GameItem.
 */
using System;
using System.Xml.Serialization;

[Serializable]
[XmlRootAttribute("PlayerGameItem")]
public class SingleGameItem<TCustomisationFormat, TGameItemFormat>
    where TCustomisationFormat : class
    where TGameItemFormat : class {
    public GameItem<TCustomisationFormat, TGameItemFormat> GameItem;
}
