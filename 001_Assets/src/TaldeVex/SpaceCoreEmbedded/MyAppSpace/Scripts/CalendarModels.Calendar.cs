using System;

namespace App
{
    public static partial class CalendarModels
    {
        // The world's event calendar from the server.
        internal static void GetCalendar(Action<CalendarData> onCalendar, Action<string> onError)
        {
            AppBootstrap.Request<CalendarData>("calendar/", null, onCalendar, onError);
        }
    }
}
