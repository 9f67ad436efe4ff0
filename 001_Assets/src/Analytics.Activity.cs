namespace App
{
    internal static partial class Analytics
    {
        // An activity event (Start, Abort, Finish) with its score when it has one.
        internal static void RecordActivityEvent(string activity, string action, float? score, string details)
        {
            // The score part appears only when score has a value, and details only when it is
            // non-empty. A finish with score 8 and no details reads "Activity Quiz Finish (score
            // 8)".
            Record("Activity " + activity + " " + action + (score.HasValue ? " (score " + score.Value + ")" : "") + (string.IsNullOrEmpty(details) ? "" : " " + details));
        }
    }
}
