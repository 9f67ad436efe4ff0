/*
 * Draws elapsed race time and the shared counter's value in one GUI label; StartRace sets the time
 * origin.
 */
using UnityEngine;

public class CollectibleRaceCounterBaseInternal
    : ScoreCounter
{
    public GUISkin Skin;

    public float RaceStartTime;

    public CollectibleRaceCounterBaseInternal()
        {
        }

    public void StartRace()
    {
        RaceStartTime = Time.time;
    }

    public void OnGUI()
    {
        GUI.skin = Skin;

        // Seconds are rounded, so 12.6 s shows 13. Before StartRace the origin is 0, so game time
        // since launch is shown.
        GUI.Label(new Rect(500.0f, 0.0f, Screen.width - 500, 55.0f), "Race Time: " + Mathf.RoundToInt(Time.time - RaceStartTime) + "s Score: " + Counter.Value);
    }
}
