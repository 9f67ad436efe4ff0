/// <summary>
/// Snap node hints. Any is declared first, so it is the default (0).
/// </summary>
public enum SnapNodeHint
{
    Any,
    Wall,
    Floor,
    Roof
}
