/*
 * Serializable list wrapper whose Get returns the first element cast to a subtype; an empty list
 * gives the default value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

[Serializable]
public class InventoryItem<T> 
{
    [XmlArray, XmlArrayItem]
    public List<T> Container;

    public TDesired Get<TDesired>() where TDesired : T
    {
        // For an empty list of a reference type this returns null.
        return (TDesired)(object)Container.FirstOrDefault();
    }
}
