using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable]
[XmlRootAttribute("SearchResult")]
public partial class SearchResultList : List<SearchResultData>
{
}
