// Stand-in for the outside library TextureScale: only the members the project calls, written from its callers.
using UnityEngine;

// Resizes a readable texture in place, sampling its old pixels bilinearly.
public static class TextureScale
{
	public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
	{
		var colors = new Color[newWidth * newHeight];
		for (int y = 0; y < newHeight; y++)
			for (int x = 0; x < newWidth; x++)
				colors[y * newWidth + x] = tex.GetPixelBilinear((x + 0.5f) / newWidth, (y + 0.5f) / newHeight);
		tex.Resize(newWidth, newHeight);
		tex.SetPixels(colors);
		tex.Apply();
	}
}
