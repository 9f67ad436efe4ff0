using System.Collections.Generic;
using System.Xml.Serialization;

public partial class SearchResultList
{
    [XmlIgnore]
    public Dictionary<SearchResultType, int> Offsets;

    // A list read from the server's answer has its next offsets; a failed call's list has none.
    public bool IsValidResult()
    {
        return Offsets != null;
    }
}
