/*
 * Empty serializable class, so serializing it yields an element with no content.
 */
using System;
using System.Xml.Serialization;

[System.Serializable]
public class MiscGameItemData
{
}
