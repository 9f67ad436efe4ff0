using UnityEngine;

public static class ColorUtils
{
    // Blends a block of four colours (tint, red, green, blue mix) from a to b by t into the targets.
    public static void LerpColorBlock(Color aT, Color aR, Color aG, Color aB, Color bT, Color bR, Color bG, Color bB,
        ref Color outT, ref Color outR, ref Color outG, ref Color outB, float t)
    {
        outT = Color.Lerp(aT, bT, t);
        outR = Color.Lerp(aR, bR, t);
        outG = Color.Lerp(aG, bG, t);
        outB = Color.Lerp(aB, bB, t);
    }
}
