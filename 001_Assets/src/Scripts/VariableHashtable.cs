using System.Collections.Generic;

/// <summary>
/// Key/value table of a network message or of room properties.
/// Reading a key that is not there gives null instead of throwing, also through IDictionary.
/// </summary>
public class VariableHashtable : Dictionary<object, object>, IDictionary<object, object>
{
    public new object this[object key]
    {
        get
        {
            object value;
            return TryGetValue(key, out value) ? value : null;
        }
        set
        {
            base[key] = value;
        }
    }
}
