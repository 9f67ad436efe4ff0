public partial class GammaFakeLinearBaseInternal
{
    /// <summary>
    /// Reads and writes the component's enabled flag directly, with no other state.
    /// </summary>
    public bool Active
    {
        get { return enabled; }
        set { enabled = value; }
    }
}
