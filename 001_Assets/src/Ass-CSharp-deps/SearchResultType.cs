/// <summary>
/// What a search result is.
/// </summary>
public enum SearchResultType
{
    User,
    Region,
    Clothing,
    Others
}
