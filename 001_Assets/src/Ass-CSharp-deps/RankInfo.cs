/// <summary>
/// Holds a game ID string, "0" until the constructor sets it, together with a refresh handler.
/// </summary>
public class RankInfo {
    public RefreshHandler RefreshHandle;
    private string thisGameId = "0";

    public RankInfo(string id, RefreshHandler handler) {
        thisGameId = id;
        RefreshHandle = handler;
    }

    public string GameId {

        get { return thisGameId; }
        set { thisGameId = value; }
        }

}
