/*
 * An empty class with only a parameterless constructor and no data.
 */
using UnityEngine;

namespace App
{
    internal class PlaceholderData
    {
        public PlaceholderData()
        {
        }
    }
}
