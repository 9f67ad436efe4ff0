/*
 * Collection helpers whose Add overloads pack several values into an SWTuple. This lets tables be
 * written with collection initializers such as new Table<int, string> { { 1, "a" } }.
 */
using System.Collections.Generic;

public class DicTable<T1, T2, T3, T4> : Dictionary<T1, SWTuple<T2, T3, T4>>
{
    public void Add(T1 a, T2 b, T3 c, T4 d)
    {
        Add(a, new SWTuple<T2, T3, T4>(b, c, d));
    }
}

public class Table<T1, T2, T3, T4> : List<SWTuple<T1, T2, T3, T4>>
{
    public void Add(T1 a, T2 b, T3 c, T4 d)
    {
        Add(new SWTuple<T1, T2, T3, T4>(a, b, c, d));
    }

    public T1 this[int a, int b]
    {
        get
        {
            // The two-index getter returns default(T1) for any pair of indices.
            return default(T1);
        }
    }
}

public class TableOfT<T1> : List<T1[]>
{
    public void Add(params T1[] items)
    {
        base.Add(items);
    }

    public T1 this[int a, int b]
    {
        get
        {
            // Reads row a, column b. A bad row index throws ArgumentOutOfRangeException, and a bad
            // column index throws IndexOutOfRangeException.
            return this[a][b];
        }
    }
}

public class Table<T1, T2, T3> : List<SWTuple<T1, T2, T3>>
{
    public void Add(T1 a, T2 b, T3 c)
    {
        Add(new SWTuple<T1, T2, T3>(a, b, c));
    }
}

public class Table<T1, T2> : List<SWTuple<T1, T2>>
{
    public void Add(T1 a, T2 b)
    {
        Add(new SWTuple<T1, T2>(a, b));
    }
}
