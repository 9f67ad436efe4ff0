/*
 * Adds an extension that copies an ArraySegment's counted elements into a new array.
 */
using System;

public static class VoicePacketHelpers
{
    public static T[] ToArray<T>(this ArraySegment<T> arraySegment)
    {
        T[] dest = new T[arraySegment.Count];
        Array.Copy(arraySegment.Array, arraySegment.Offset, dest, 0, arraySegment.Count);
        return dest;
    }
}
