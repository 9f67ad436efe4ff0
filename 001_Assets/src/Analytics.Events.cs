/*
 * Analytics calls that turn their arguments into one text line and hand it to Record; the
 * one-argument calls pass the name unchanged.
 */
namespace App
{
    internal static partial class Analytics
    {
        internal static void CustomEvent(string name) => Record(name);
        internal static void TrackEvent(string name) => Record(name);
        /// <summary>
        /// Example: ("Shop", "Open", 3f) is recorded as "Shop: Open (3)".
        /// </summary>
        internal static void TrackEvent(string name, string action, float value) => Record(name + ": " + action + " (" + value + ")");
        internal static void LogClicksFreeGold(string provider) => Record("Free Gold: " + provider);
        internal static void LogClicksMicroPayments(string product, int priceUSCents) => Record("Payment Click: " + product + " (" + priceUSCents + " cents)");
        internal static void IapEvent(string product, int priceUSCents) => Record("Purchase: " + product + " (" + priceUSCents + " cents)");
    }
}
