/// <summary>
/// Base script exposing one integer counter that collectibles add to and displays read.
/// </summary>
public abstract class ScoreCounter
    : BaseScript
{
    public readonly IntCounter Counter = new IntCounter();
}
