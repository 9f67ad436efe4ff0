public partial class GridCustomization
{
    // A main UI element of the grid; the default 1 shows it.
    public enum ViewState
    {
        Hide = 0,
        Show = 1
    }

    public enum ChatState
    {
        Hide = 0,
        Show = 1,
        HideWithButton = 2
    }
}
