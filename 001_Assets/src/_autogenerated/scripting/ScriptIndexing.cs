using System.Runtime.CompilerServices;
using MoonSharp.Interpreter;
using MoonSharp.Interpreter.Interop;
using MoonSharp.Interpreter.Interop.BasicDescriptors;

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

// The API's CLR arrays: a bracket index from Lua is shifted by the script's CLRIndexOffset (Lua index + offset = CLR index).
internal class IndexedUserDataDescriptor : StandardUserDataDescriptor
{
    public IndexedUserDataDescriptor(System.Type type) : base(type, InteropAccessMode.Default) { }

    protected override DynValue ExecuteIndexer(IMemberDescriptor mdesc, Script script, object obj, DynValue index, DynValue value)
    {
        return base.ExecuteIndexer(mdesc, script, obj, index.Type == DataType.Number ? DynValue.NewNumber(index.Number + script.CLRIndexOffset) : index, value);
    }
}
