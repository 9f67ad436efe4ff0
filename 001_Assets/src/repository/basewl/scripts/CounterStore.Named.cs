namespace App {
    internal static partial class CounterStore {
        // Adds to a named statistic of this session ("Activities Finished", ...) and returns its new value.
        internal static long AddToCounter(string name, long amount) {
            long value;
            // A name not counted yet starts from 0, the default TryGetValue leaves.
            namedCounters.TryGetValue(name, out value);
            namedCounters[name] = value + amount;
            return value + amount;
        }
    }
}
