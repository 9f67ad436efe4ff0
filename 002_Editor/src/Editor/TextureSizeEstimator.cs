/*
 * Each public size method memoizes per texture in its own dictionary, and both compute through
 * MipChainBytes. That method sums width × height × bits / 8 over each mip level, halving each side
 * down to a floor of 1. The storage size counts only Texture2D and gives 0 for other textures. The
 * runtime size counts any texture.
 */
using System.Collections.Generic;
using UnityEngine;

// Estimates a texture's size as stored (asset file, bundle) and in memory at runtime: its mip chain at its format's bits per pixel.
public class TextureSizeEstimator
{
    public readonly Dictionary<Texture, long> CachedFilesizeReflectionStorage = new Dictionary<Texture, long>();
    public readonly Dictionary<Texture, long> CachedFilesizeReflectionRuntime = new Dictionary<Texture, long>();

    public long GetFileSizeForTexture(Texture texture)
    {
        long size;
        // The first result is kept, and later calls return it even if the texture has changed
        // since.
        if (!CachedFilesizeReflectionStorage.TryGetValue(texture, out size))
            CachedFilesizeReflectionStorage[texture] = size = texture is Texture2D ? MipChainBytes(texture) : 0;
        return size;
    }

    // Runtime textures that are not stored (render textures) still take memory.
    public long GetRuntimeSizeForTexture(Texture texture)
    {
        long size;
        if (!CachedFilesizeReflectionRuntime.TryGetValue(texture, out size))
            CachedFilesizeReflectionRuntime[texture] = size = MipChainBytes(texture);
        return size;
    }

    private static long MipChainBytes(Texture texture)
    {
        var t2d = texture as Texture2D;
        // A texture that is not a Texture2D, such as a render texture, is counted as 32 bits per
        // pixel and one level.
        int bits = t2d == null ? 32 : BitsPerPixel(t2d.format);
        int mips = t2d == null ? 1 : t2d.mipmapCount;
        long total = 0;
        // Example: a 256×128 DXT1 texture with 3 mips gives 16384 + 4096 + 1024 = 21504 bytes. A
        // 1×1 level at 4 bits adds 0 after integer division.
        for (int i = 0, w = texture.width, h = texture.height; i < mips; i++, w = Mathf.Max(1, w / 2), h = Mathf.Max(1, h / 2))
            total += (long)w * h * bits / 8;
        return total;
    }

    private static int BitsPerPixel(TextureFormat format)
    {
        switch (format)
        {
            case TextureFormat.DXT1: return 4;
            case TextureFormat.DXT5: case TextureFormat.Alpha8: return 8;
            case TextureFormat.ARGB4444: case TextureFormat.RGBA4444: case TextureFormat.RGB565: case TextureFormat.R16: case TextureFormat.RHalf: return 16;
            case TextureFormat.RGB24: return 24;
            case TextureFormat.RGHalf: case TextureFormat.RFloat: return 32;
            case TextureFormat.RGBAHalf: case TextureFormat.RGFloat: return 64;
            case TextureFormat.RGBAFloat: return 128;
            default: return 32;
        }
    }
}
