/*
 * Fills one calendar row's text fields from a calendar item, choosing how much of the end time to
 * show from how far it lies from the start.
 */
using UnityEngine;
using UnityEngine.UI;

public class CalendarItemBaseInternal : MonoBehaviour
{
    public Text Name;
    public Text Time;
    public Text Description;
    public Text Region;

    internal void Init(App.CalendarModels.Item item)
    {
        Name.text = item.summary;
        Description.text = item.description;
        Region.text = item.location;

        var start = item.StartTime.ToLocalTime();
        var end = item.EndTime.ToLocalTime();
        var t = App.ObjectSpawner.FillArray(start, false);
        var diff = end - start;

        // On the same day of year, 9:00 AM to 11:00 AM (same side of noon) uses FillArray(start,
        // true) plus the end time, while 10:00 AM to 2:00 PM keeps the default start text plus the
        // end time. Ends under six days later add the weekday, and later ends use FillArray(end,
        // false).
        if (end.DayOfYear == start.DayOfYear)
        {
            if (end.Hour < 12 == start.Hour < 12 && diff.TotalDays < 2)
            {
                t = App.ObjectSpawner.FillArray(start, true) + " - " + end.ToString("h:mm tt");
            }
            else
            {
                t = t + " - " + end.ToString("h:mm tt");
            }
        }
        else if (diff.TotalDays < 6)
        {
            t = t + " - " + end.ToString("dddd h:mm tt");
        }
        else
        {
            t = t + " - " + App.ObjectSpawner.FillArray(end, false);
        }

        Time.text = t;
    }
}
