/*
 * Parameterless PropertyAttribute that carries no data, so it acts purely as a marker.
 */
using UnityEngine;

namespace App
{
    internal class PropertyMarkerAttribute : PropertyAttribute
    {
        public PropertyMarkerAttribute()
        {

        }
    }
}
