// Stand-in for the outside library uGIF: only the members the project calls, written from its callers.
using UnityEngine;

namespace uGIF
{
	public class Image
	{
		public int width;
		public int height;
		public Color32[] pixels;

		public Image(Texture2D texture)
		{
			width = texture.width;
			height = texture.height;
			pixels = texture.GetPixels32();
		}

		public void ResizeBilinear(int newWidth, int newHeight)
		{
			var result = new Color32[newWidth * newHeight];
			float sx = newWidth > 1 ? (width - 1f) / (newWidth - 1) : 0, sy = newHeight > 1 ? (height - 1f) / (newHeight - 1) : 0;
			for (int y = 0; y < newHeight; y++)
			{
				float fy = y * sy;
				int y0 = (int)fy, y1 = Mathf.Min(y0 + 1, height - 1);
				for (int x = 0; x < newWidth; x++)
				{
					float fx = x * sx;
					int x0 = (int)fx, x1 = Mathf.Min(x0 + 1, width - 1);
					var top = Color32.Lerp(pixels[y0 * width + x0], pixels[y0 * width + x1], fx - x0);
					var bottom = Color32.Lerp(pixels[y1 * width + x0], pixels[y1 * width + x1], fx - x0);
					result[y * newWidth + x] = Color32.Lerp(top, bottom, fy - y0);
				}
			}
			pixels = result;
			width = newWidth;
			height = newHeight;
		}

		public void Flip()
		{
			for (int y = 0; y < height / 2; y++)
			{
				int a = y * width, b = (height - 1 - y) * width;
				for (int x = 0; x < width; x++)
				{
					var t = pixels[a + x];
					pixels[a + x] = pixels[b + x];
					pixels[b + x] = t;
				}
			}
		}
	}
}
