/*
 * Lists calendar events under Node by cloning Template for each item returned by
 * CalendarModels.GetCalendar, showing the Loading object while the request runs. Refresh, also
 * called from Start, destroys the previous clones first, so repeated calls do not pile up rows.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EventCalendarBaseInternal : MonoBehaviour
{
    public CalendarItemBaseInternal Template;
    public RectTransform Node;
    public GameObject Loading;
    public bool NewEventsOnly = true;

    private readonly List<CalendarItemBaseInternal> items = new List<CalendarItemBaseInternal>();

    public void Start()
    {
        Refresh();
    }

    public void Refresh()
    {
        foreach (var item in items)
        {
            Destroy(item.gameObject);
        }

        items.Clear();

        Loading.SetActive(true);

        // The second callback hides Loading without adding any rows.
        App.CalendarModels.GetCalendar(OnGetCalendar, s => Loading.SetActive(false));
    }

    void OnGetCalendar(App.CalendarModels.CalendarData data)
    {
        Debug.Log("EventCalendar GetCalendar length=" + data.items.Count());
        Loading.SetActive(false);

        foreach (var item in data.items)
        {
            if (NewEventsOnly && item.EndTime < System.DateTime.UtcNow)
            {
                continue;
            }

            var go = Instantiate(Template.gameObject);
            // false keeps the template's local layout values instead of preserving its world
            // position. The clone is activated last, so the template itself can stay inactive.
            go.transform.SetParent(Node, false);
            go.GetComponent<CalendarItemBaseInternal>().Init(item);
            items.Add(go.GetComponent<CalendarItemBaseInternal>());
            go.SetActive(true);
        }
    }
}
