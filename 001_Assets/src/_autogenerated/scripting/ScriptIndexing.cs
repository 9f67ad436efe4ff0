using System.Runtime.CompilerServices;
using MoonSharp.Interpreter;

// MoonSharp 3.0.0-beta.1 has no Script.CLRIndexOffset (the runtime's fork had it); the chosen offset is kept per script.
internal static class ScriptIndexing
{
    private static readonly ConditionalWeakTable<Script, StrongBox<int>> Offsets = new ConditionalWeakTable<Script, StrongBox<int>>();

    extension(Script script)
    {
        public int CLRIndexOffset
        {
            get { return Offsets.TryGetValue(script, out var box) ? box.Value : 0; }
            set { Offsets.AddOrUpdate(script, new StrongBox<int>(value)); }
        }
    }
}
