/*
 * Reads a RoomFloors root as a list of RoomFloor elements, each with owner, contents and assigned
 * versus used file size.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable]
[XmlRootAttribute("RoomFloors")]
public class RoomFloorInfos : List<RoomFloorInfo>
{}

[Serializable]
[XmlTypeAttribute("RoomFloor")]
public class RoomFloorInfo
{
    public string FloorID;

    public string Name;

    public int Owner;

    public string Contents;

    public int FilesizeAssigned;

    public int FilesizeUsed;
}
