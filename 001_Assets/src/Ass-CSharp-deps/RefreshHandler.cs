/// <summary>
/// Callback type that takes one RankInfo and returns nothing.
/// </summary>
public delegate void RefreshHandler(RankInfo info);
