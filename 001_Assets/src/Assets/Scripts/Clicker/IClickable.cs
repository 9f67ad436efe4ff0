/*
 * Contract for clickable objects: a cursor texture, a click action and highlight toggling.
 */
using UnityEngine;

public interface IClickable
{
    Texture2D Cursor { get; }

    void InvokeClick();

    void Highlight(bool isHighlight);
}
