/*
 * Declares an inspector attribute that carries a text, a size defaulting to 40, and a no-box flag.
 */
using UnityEngine;

#pragma warning disable

public class Comment : PropertyAttribute
{
    public readonly string Text;
    public readonly float Size;
    public readonly bool NoBox;

    public Comment(string text, float size = 40f, bool nobox = false)
    {
        Text = text;
        Size = size;
        NoBox = nobox;
    }
}
