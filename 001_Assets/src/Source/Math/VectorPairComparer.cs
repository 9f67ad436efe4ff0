/*
 * Compares int-Vector3 pairs by their Vector3 values alone, using Vector3's == operator, so pairs
 * with different keys but equal positions count as duplicates in hashed collections.
 */
using System.Collections.Generic;
using UnityEngine;

namespace App
{
    internal class VectorPairComparer : IEqualityComparer<KeyValuePair<int, Vector3>>
    {
        public VectorPairComparer()
        {
        }

        public bool Equals(KeyValuePair<int, Vector3> x, KeyValuePair<int, Vector3> y)
        {
            return x.Value == y.Value;
        }

        public int GetHashCode(KeyValuePair<int, Vector3> obj)
        {
            return obj.Value.GetHashCode();
        }
    }
}
