using System;
using System.Xml.Serialization;

/// <summary>
/// One game item asked for by ID; result is "OK" when it was found.
/// </summary>
[Serializable]
[XmlRoot("GameItemResponse")]
public class GameItemResponse<TCustomisationFormat, TGameItemFormat>
    where TCustomisationFormat : class
    where TGameItemFormat : class
{
    public string result;
    public GameItem<TCustomisationFormat, TGameItemFormat> item;
}
