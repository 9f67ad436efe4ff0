/*
 * Immutable pair with value-based equality and hashing, so pairs with equal items act as the same
 * key in dictionaries and sets. Unpack hands both items to a callback.
 */
using System;
using System.Collections.Generic;

public sealed class SWTuple<T1, T2>
{

    private readonly T1 item13;

    private readonly T2 item23;

    public SWTuple(T1 item1, T2 item2)
    {
        item13 = item1;
        item23 = item2;
    }

    public T1 Item1
    {
        get { return item13; }
    }

    public T2 Item2
    {
        get { return item23; }
    }

    public override string ToString()
    {
        return string.Format("Tuple({0}, {1})", Item1, Item2);
    }

    public override int GetHashCode()
    {
        // For items hashing to 1 and 2 the result is (17*23+1)*23+2 = 9018. In the default
        // unchecked context the arithmetic wraps on overflow.
        int hash = 17;
        hash = hash * 23 + EqualityComparer<T1>.Default.GetHashCode(item13);
        hash = hash * 23 + EqualityComparer<T2>.Default.GetHashCode(item23);
        return hash;
    }

    public override bool Equals(object o)
    {
        // The exact type check means a pair with other type arguments is never equal, even when it
        // holds the same values.
        if (o == null || o.GetType() != typeof(SWTuple<T1, T2>))
        {
            return false;
        }

        SWTuple<T1, T2> tuple = (SWTuple<T1, T2>)o;

        return this == tuple;
    }

    public static bool operator ==(SWTuple<T1, T2> a, SWTuple<T1, T2> b)
    {
        // Two nulls compare equal and one null compares unequal; only after that are the items
        // compared with their types' default comparers.
        if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return ReferenceEquals(a, b);
        return EqualityComparer<T1>.Default.Equals(a.item13, b.item13)
            && EqualityComparer<T2>.Default.Equals(a.item23, b.item23);
    }

    public static bool operator !=(SWTuple<T1, T2> a, SWTuple<T1, T2> b)
    {
        return !(a == b);
    }

    public void Unpack(Action<T1, T2> unpackerDelegate)
    {
        unpackerDelegate(Item1, Item2);
    }
}
