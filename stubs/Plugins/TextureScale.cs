// Replacement of the TextureScale script: resizes a texture in place with bilinear sampling.
using System;
using UnityEngine;

public static class TextureScale {
	public static void Bilinear(Texture2D tex, int newWidth, int newHeight) {
		var old = tex.GetPixels();
		int w = tex.width, h = tex.height;
		var scaled = new Color[newWidth * newHeight];
		for (int y = 0; y < newHeight; y++) {
			float fy = y * (h - 1f) / Math.Max(newHeight - 1, 1);
			int y0 = (int)fy, y1 = Math.Min(y0 + 1, h - 1);
			for (int x = 0; x < newWidth; x++) {
				float fx = x * (w - 1f) / Math.Max(newWidth - 1, 1);
				int x0 = (int)fx, x1 = Math.Min(x0 + 1, w - 1);
				var bottom = Color.Lerp(old[y0 * w + x0], old[y0 * w + x1], fx - x0);
				var top = Color.Lerp(old[y1 * w + x0], old[y1 * w + x1], fx - x0);
				scaled[y * newWidth + x] = Color.Lerp(bottom, top, fy - y0);
			}
		}
		// Unlike the public script, no Apply call follows SetPixels here.
		tex.Resize(newWidth, newHeight);
		tex.SetPixels(scaled);
	}
}
