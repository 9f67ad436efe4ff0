/*
 * When collected, adds ScoreValue to the assigned counter, spawns CollectionObject at this
 * position and rotation if one is set, then destroys this game object.
 */
using UnityEngine;

public class CounterCollectibleBaseInternal
    : Collectible
{
    public int ScoreValue = 500;

    public ScoreCounter CounterObject;

    public GameObject CollectionObject;

    public CounterCollectibleBaseInternal()
        {
        }

    #region Private

    /// <summary>
    /// Null when no counter object is assigned; OnCollect then skips scoring.
    /// </summary>
    private IntCounter ScoreCounter
    {
        get
            {
                if (CounterObject != null) {
                    return CounterObject.Counter;
                }
                return null;
            }
    }

    #endregion

    protected override void OnCollect()
    {
        // With the default ScoreValue, a counter at 1000 becomes 1500.
        if (ScoreCounter != null)
            ScoreCounter.Value += ScoreValue;

        // Play a particle effect
        if (CollectionObject != null)
            {
            GameObject obj = App.ObjectSpawner.FillArray(CollectionObject, transform.position, transform.rotation);
            }
        // Runs whether or not a counter or effect was assigned.
        Destroy(this.gameObject);
    }
}
