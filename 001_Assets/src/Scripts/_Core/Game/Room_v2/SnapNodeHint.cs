public enum SnapNodeHint
{
    Wall,
    Floor,
    Roof
}
