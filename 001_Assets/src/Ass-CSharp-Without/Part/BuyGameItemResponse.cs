/*
 * Wraps the single game item returned by a purchase under a BuyGameItemResponse root, passing both
 * format types through to GameItem.
 */
using System;
using System.Xml.Serialization;

[Serializable]
[XmlRootAttribute("BuyGameItemResponse")]
public class BuyGameItemResponse<TCustomisationFormat, TGameItemFormat>
    where TCustomisationFormat : class
    where TGameItemFormat : class
{
    public GameItem<TCustomisationFormat, TGameItemFormat> GameItem;
}
