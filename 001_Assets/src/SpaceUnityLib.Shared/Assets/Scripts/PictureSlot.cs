/*
 * Attribute holding a picture's size, a PNG-only flag and an optional label, each set from
 * constructor arguments.
 */
using UnityEngine;

public class PictureSlot : PropertyAttribute
{
    public int Size;
    public bool EnforcePNG;
    public string CustomLabel;
    public PictureSlot(int size, bool requirePngFiletype = false, string customLabel = "")
    {
        Size = size;
        EnforcePNG = requirePngFiletype;
        CustomLabel = customLabel;
    }
}
