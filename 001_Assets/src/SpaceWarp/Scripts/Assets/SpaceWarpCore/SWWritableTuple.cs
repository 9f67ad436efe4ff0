/*
 * Mutable pair whose items can be reassigned after construction. It has the same value-based
 * equality, hashing, ToString and Unpack as the immutable pair.
 */
using System;
using System.Collections.Generic;

public sealed class SWWritableTuple<T1, T2>
{

    private T1 _item1;

    private T2 _item2;

    public SWWritableTuple(T1 item1, T2 item2)
    {
        _item1 = item1;
        _item2 = item2;
    }

    public T1 Item1
    {
        get { return _item1; }
        set { _item1 = value; }
    }

    public T2 Item2
    {
        get { return _item2; }
        set { _item2 = value; }
    }

    public override string ToString()
    {
        return string.Format("Tuple({0}, {1})", Item1, Item2);
    }

    public override int GetHashCode()
    {
        // The hash comes from the current items. Changing Item1 or Item2 while the tuple is a key
        // in a dictionary or set changes its hash, and lookups then miss it, so remove the tuple,
        // change it, then add it back.
        int hash = 17;
        hash = hash * 23 + EqualityComparer<T1>.Default.GetHashCode(_item1);
        hash = hash * 23 + EqualityComparer<T2>.Default.GetHashCode(_item2);
        return hash;
    }

    public override bool Equals(object o)
    {
        if (o == null || o.GetType() != typeof (SWWritableTuple<T1, T2>))
        {
            return false;
        }

        SWWritableTuple<T1, T2> tuple = (SWWritableTuple<T1, T2>)o;

        return this == tuple;
    }

    public static bool operator ==(SWWritableTuple<T1, T2> a, SWWritableTuple<T1, T2> b)
    {
        // Two nulls are equal and one null is not; otherwise items compare by their current
        // values, so two tuples can be equal at one moment and differ after a setter runs.
        if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return ReferenceEquals(a, b);
        return EqualityComparer<T1>.Default.Equals(a._item1, b._item1)
            && EqualityComparer<T2>.Default.Equals(a._item2, b._item2);
    }

    public static bool operator !=(SWWritableTuple<T1, T2> a, SWWritableTuple<T1, T2> b)
    {
        return !(a == b);
    }

    public void Unpack(Action<T1, T2> unpackerDelegate)
    {
        unpackerDelegate(Item1, Item2);
    }
}
