// The score a ScoreCounter keeps; collectibles add to it.
public class IntCounter
{
    public int Value;
}
