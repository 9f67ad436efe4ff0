/*
 * Maps keys to values held only through WeakReference, so stored values can be garbage-collected
 * while their keys stay. Entries with collected values still count until Cleanup removes them.
 * Enumeration skips dead entries, TryGetValue reports them as missing, and the indexer, CopyTo and
 * Values read Target directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class WeakDictionary<TKey, TValue> : IDictionary<TKey, TValue>
{
    /// <summary>
    /// Keys are held strongly; only values are wrapped.
    /// </summary>
    private readonly Dictionary<TKey, WeakReference> dictionary = new Dictionary<TKey, WeakReference>();

    public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
    {
        return dictionary
            .Where(kvp => kvp.Value.IsAlive)
            .Select(kvp => new KeyValuePair<TKey, TValue>(kvp.Key, (TValue)kvp.Value.Target))
            .GetEnumerator();
    }

    public void Cleanup()
    {
        // Keys are copied to an array first, because removing from a Dictionary while enumerating
        // its Keys throws.
        foreach (var key in dictionary.Keys.ToArray())
        {
            var valueRef = dictionary[key];
            if (!valueRef.IsAlive)
            {
                dictionary.Remove(key);
            }
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return dictionary
            .Where(kvp => kvp.Value.IsAlive)
            .Select(kvp => new KeyValuePair<TKey, TValue>(kvp.Key, (TValue)kvp.Value.Target))
            .GetEnumerator();
    }

    public void Add(KeyValuePair<TKey, TValue> item)
    {
        dictionary.Add(item.Key, new WeakReference(item.Value));
    }

    public void Clear()
    {
        dictionary.Clear();
    }

    public bool Contains(KeyValuePair<TKey, TValue> item)
    {
        // Matches by key only; item.Value is not compared.
        return dictionary.ContainsKey(item.Key);
    }

    public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
    {
        var i = arrayIndex;
        foreach (var kvp in dictionary)
        {
            // Copies every entry, collected ones included; the array needs Count free slots from
            // arrayIndex.
            array[i++] = new KeyValuePair<TKey, TValue>(kvp.Key, (TValue)kvp.Value.Target);
        }
    }

    public bool Remove(KeyValuePair<TKey, TValue> item)
    {
        return dictionary.Remove(item.Key);
    }

    /// <summary>
    /// Includes entries whose values were collected, until Cleanup runs.
    /// </summary>
    public int Count { get { return dictionary.Count; } }

    public bool IsReadOnly { get { return false; } }

    public bool ContainsKey(TKey key)
    {
        return dictionary.ContainsKey(key);
    }

    public void Add(TKey key, TValue value)
    {
        dictionary.Add(key, new WeakReference(value));
    }

    public bool Remove(TKey key)
    {
        return dictionary.Remove(key);
    }

    public bool TryGetValue(TKey key, out TValue value)
    {
        WeakReference valueRef;
        if (dictionary.TryGetValue(key, out valueRef))
        {
            // Target is read once into a local, so the null check and the cast see the same
            // object.
            object target = valueRef.Target;
            if (target != null)
            {
                value = (TValue)target;
                return true;
            }
        }
        value = default(TValue);
        return false;
    }

    public TValue this[TKey key]
    {
        get { return (TValue)dictionary[key].Target; }
        // Replaces any entry with a fresh weak reference, adding the key if absent.
        set { dictionary[key] = new WeakReference(value); }
    }

    /// <summary>
    /// Returns the live key collection, including keys whose values were collected.
    /// </summary>
    public ICollection<TKey> Keys { get { return dictionary.Keys; } }

    public ICollection<TValue> Values
    {
        get { return dictionary.Values.Select(x => (TValue)x.Target).ToArray(); }
    }
}
