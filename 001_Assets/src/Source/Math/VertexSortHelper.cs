/*
 * An empty class holding only a parameterless constructor.
 */
using UnityEngine;

namespace App
{
    internal class VertexSortHelper
    {
        public VertexSortHelper()
        {
        }
    }
}
