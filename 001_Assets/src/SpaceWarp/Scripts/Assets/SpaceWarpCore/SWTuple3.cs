/*
 * Immutable triple with value-based equality, hashing and an Unpack callback. Unlike the two- and
 * four-item forms, it hashes with an explicit null check and compares items through object.Equals,
 * so value-type items are boxed for each comparison. Equals and the operators share one
 * item-by-item check.
 */
using System;
public sealed class SWTuple<T1, T2, T3>
{
    private readonly T1 item12;
    private readonly T2 item22;
    private readonly T3 item32;

    public SWTuple(T1 item1, T2 item2, T3 item3)
    {
        this.item12 = item1;
        this.item22 = item2;
        this.item32 = item3;
    }

    public T1 Item1
    {
        get { return item12; }
    }

    public T2 Item2
    {
        get { return item22; }
    }

    public T3 Item3
    {
        get { return item32; }
    }

    public override int GetHashCode()
    {
        int hash = 17;
        // A null item adds 0 at its position. Items are mixed in order, so swapping two items
        // usually changes the hash.
        hash = hash * 23 + (item12 == null ? 0 : item12.GetHashCode());
        hash = hash * 23 + (item22 == null ? 0 : item22.GetHashCode());
        hash = hash * 23 + (item32 == null ? 0 : item32.GetHashCode());
        return hash;
    }

    public override bool Equals(object o)
    {
        // Only the exact same closed type is accepted, so the cast below cannot fail.
        if (o == null || o.GetType() != typeof(SWTuple<T1, T2, T3>))
        {
            return false;
        }

        SWTuple<T1, T2, T3> tuple = (SWTuple<T1, T2, T3>)o;

        return this == tuple;
    }

    public static bool operator ==(SWTuple<T1, T2, T3> a, SWTuple<T1, T2, T3> b)
    {
        if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return ReferenceEquals(a, b);
        // Items are compared in order, and the first mismatch returns false without checking the
        // rest.
        if (!object.Equals(a.item12, b.item12))
        {
            return false;
        }

        if (!object.Equals(a.item22, b.item22))
        {
            return false;
        }

        return object.Equals(a.item32, b.item32);
    }

    public static bool operator !=(SWTuple<T1, T2, T3> a, SWTuple<T1, T2, T3> b)
    {
        return !(a == b);
    }

    public void Unpack(Action<T1, T2, T3> unpackerDelegate)
    {
        unpackerDelegate(Item1, Item2, Item3);
    }
}
