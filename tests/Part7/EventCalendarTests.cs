/*
 * The test points the base URL at the test server and builds the calendar on an inactive object
 * with a Template item, then activates it so it starts loading. It waits until Loading hides. By
 * default only the upcoming event is listed. With NewEventsOnly off and a Refresh, both events
 * appear in order.
 */
using System.Linq;
using App;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The event calendar panel lists the server's events (upcoming ones only, unless asked for all) with their time span.
[Collection("PlayMode")]
public class EventCalendarTests
{
	[Fact]
	public void UpcomingEventsAreListedWithTheirTimes()
	{
		PlayMode.Reset();
		PlayMode.Pace = true;
		AppBootstrap.BaseUrl = Host.Server + "/worldapi";
		var go = new GameObject("Calendar");
		// The object stays inactive while the calendar and its template are built, so its fields
		// are set before it runs.
		go.SetActive(false);
		var calendar = UIBlank.Build<EventCalendarBaseInternal>(go, ("Template", typeof(CalendarItemBaseInternal)));
		go.SetActive(true);
		string[] Listed() => calendar.Node.GetComponentsInChildren<CalendarItemBaseInternal>().Select(i => i.Name.text).ToArray();
		PlayMode.RunUntil(() => !calendar.Loading.activeSelf, 300);
		Assert.Equal(new[] { "Plaza party" }, Listed());
		// The expected end time goes through ToLocalTime and "h:mm tt", so the text depends on the
		// machine's time zone.
		Assert.EndsWith(" - " + System.DateTime.Parse("2030-06-01T20:00:00Z").ToLocalTime().ToString("h:mm tt"), calendar.Node.GetComponentInChildren<CalendarItemBaseInternal>().Time.text);
		calendar.NewEventsOnly = false;
		calendar.Refresh();
		PlayMode.RunUntil(() => !calendar.Loading.activeSelf, 300);
		PlayMode.Run(1);
		Assert.Equal(new[] { "Plaza party", "Garden tour" }, Listed());
	}
}
