using System;

namespace PicFx.Effects {
  /// <summary>
  /// A Gaussian blur of every channel, one pass along the rows and one along the columns. The
  /// strength is sigma in pixels and the kernel reaches three sigma each way; beyond the edges the
  /// edge pixel repeats.
  /// </summary>
  public class GaussianBlurEffect {
    private readonly int radius;
    // Q16 weights summing to exactly 65536, so a flat picture stays as it is.
    private readonly int[] kernel;

    public GaussianBlurEffect(float strength) {
      radius = (int)Math.Ceiling(strength * 3);
      double[] weights = new double[2 * radius + 1];
      double sum = 0;
      for (int i = -radius; i <= radius; i++) {
        weights[i + radius] = Math.Exp(-i * i / (2d * strength * strength));
        sum += weights[i + radius];
      }
      kernel = new int[weights.Length];
      int total = 0;
      for (int i = 0; i < weights.Length; i++) {
        kernel[i] = (int)(weights[i] / sum * 65536);
        total += kernel[i];
      }
      kernel[radius] += 65536 - total;
    }

    public int[] Process(int[] inputPixels, int width, int height) {
      return Pass(Pass(inputPixels, width, height, 1, 0), width, height, 0, 1);
    }

    /// <summary>
    /// Blurs along x when dx is 1 and along y when dy is 1.
    /// </summary>
    private int[] Pass(int[] inputPixels, int width, int height, int dx, int dy) {
      int[] result = new int[inputPixels.Length];
      for (int y = 0; y < height; y++) {
        for (int x = 0; x < width; x++) {
          int a = 0, r = 0, g = 0, b = 0;
          for (int k = -radius; k <= radius; k++) {
            int px = Math.Clamp(x + k * dx, 0, width - 1);
            int py = Math.Clamp(y + k * dy, 0, height - 1);
            int pixel = inputPixels[py * width + px];
            int weight = kernel[k + radius];
            a += (byte)(pixel >> 24) * weight;
            r += (byte)(pixel >> 16) * weight;
            g += (byte)(pixel >> 8) * weight;
            b += (byte)pixel * weight;
          }
          result[y * width + x] = (((a + 0x8000) >> 16) << 24) | (((r + 0x8000) >> 16) << 16) | (((g + 0x8000) >> 16) << 8) | ((b + 0x8000) >> 16);
        }
      }
      return result;
    }
  }
}
