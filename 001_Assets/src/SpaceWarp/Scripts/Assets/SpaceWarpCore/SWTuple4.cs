/*
 * Immutable four-item tuple with value-based equality and hashing, so tuples with equal items hash
 * alike and compare equal in dictionaries and sets. Equals, == and != all go through one
 * item-by-item comparison that uses each type's default comparer. Unpack passes the four items to
 * a callback in order.
 */
using System;
using System.Collections.Generic;

public sealed class SWTuple<T1, T2, T3, T4>
{
    private readonly T1 item1;
    private readonly T2 item2;
    private readonly T3 item3;
    private readonly T4 item4;

    public SWTuple(T1 item1, T2 item2, T3 item3, T4 item4)
    {
        this.item1 = item1;
        this.item2 = item2;
        this.item3 = item3;
        this.item4 = item4;
    }

    public T1 Item1
    {
        get { return item1; }
    }

    public T2 Item2
    {
        get { return item2; }
    }

    public T3 Item3
    {
        get { return item3; }
    }

    public T4 Item4
    {
        get { return this.item4; }
    }

    public override int GetHashCode()
    {
        int hash = 17;
        // Each step multiplies the running hash by 23 before adding the next item's hash, so item
        // order matters: (1, 2, …) and (2, 1, …) hash differently. The default comparer gives a
        // null item the hash 0.
        hash = hash * 23 + EqualityComparer<T1>.Default.GetHashCode(item1);
        hash = hash * 23 + EqualityComparer<T2>.Default.GetHashCode(item2);
        hash = hash * 23 + EqualityComparer<T3>.Default.GetHashCode(item3);
        hash = hash * 23 + EqualityComparer<T4>.Default.GetHashCode(item4);
        return hash;
    }

    public override bool Equals(object o)
    {
        // Equals accepts only the exact same closed type, so the cast after this check cannot
        // fail.
        if (o == null || o.GetType() != typeof(SWTuple<T1, T2, T3, T4>))
        {
            return false;
        }

        SWTuple<T1, T2, T3, T4> tuple = (SWTuple<T1, T2, T3, T4>)o;

        return this == tuple;
    }

    public static bool operator ==(SWTuple<T1, T2, T3, T4> a, SWTuple<T1, T2, T3, T4> b)
    {
        // When both are null the result is true, and when exactly one is null it is false, so no
        // item field is read through a null reference.
        if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return ReferenceEquals(a, b);
        // The comparison stops at the first differing item.
        if (!EqualityComparer<T1>.Default.Equals(a.item1, b.item1))
        {
            return false;
        }

        if (!EqualityComparer<T2>.Default.Equals(a.item2, b.item2))
        {
            return false;
        }

        if (!EqualityComparer<T3>.Default.Equals(a.item3, b.item3))
        {
            return false;
        }

        return EqualityComparer<T4>.Default.Equals(a.item4, b.item4);
    }

    public static bool operator !=(SWTuple<T1, T2, T3, T4> a, SWTuple<T1, T2, T3, T4> b)
    {
        return !(a == b);
    }

    public void Unpack(Action<T1, T2, T3, T4> unpackerDelegate)
    {
        unpackerDelegate(Item1, Item2, Item3, Item4);
    }
}
