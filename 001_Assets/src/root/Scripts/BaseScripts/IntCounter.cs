/// <summary>
/// A mutable integer holder; callers read and write Value directly.
/// </summary>
public class IntCounter
{
    public int Value;
}
