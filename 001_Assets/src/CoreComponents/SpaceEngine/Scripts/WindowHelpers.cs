using UnityEngine;

namespace App
{
    internal partial class WindowHelpers
    {
        /// <summary>
        /// A window rect of the given size in the middle of the screen.
        /// </summary>
        internal static Rect CenteredRect(float width, float height)
        {
            return new Rect((Screen.width - width) / 2f, (Screen.height - height) / 2f, width, height);
        }
    }
}
