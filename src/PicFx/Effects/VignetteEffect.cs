/*
 * Darkens an ARGB image toward its edges with a squared falloff and leaves a central region
 * untouched. Distances from the centre are measured with the longer axis scaled down to the
 * shorter one. Size sets what share of the maximum squared distance gets darkened.
 */
namespace PicFx.Effects {
  public class VignetteEffect : IEffect {

    public string Name { get { return "Vignette"; } }
    public float Size { get; set; }
    public VignetteEffect() {
      Size = 0.5f;
    }

    public System.Windows.Media.Imaging.WriteableBitmap Process(System.Windows.Media.Imaging.WriteableBitmap input) {
      int width = input.PixelWidth;
      int height = input.PixelHeight;
      return Process(input.Pixels, width, height).ToWriteableBitmap(width, height);
    }

    public int[] Process(int[] inputPixels, int width, int height) {
      int[] result = new int[inputPixels.Length];

      // Ratio of the short side to the long side in units of 1/32768. For 800x600 it is 24576, so
      // horizontal offsets shrink to three quarters.
      int yfactor = width > height ? height * 32768 / width : width * 32768 / height;
      int w2 = width >> 1;
      int h2 = height >> 1;
      int maxSqDist = (w2 * w2) + (h2 * h2);
      int dist = (int)(maxSqDist * (1f - Size));
      int distRest = maxSqDist - dist;

      int currentPixel = 0;
      for (int y = 0; y < height; y++) {
        for (int x = 0; x < width; x++) {
          int pixel = inputPixels[currentPixel];
          byte a = (byte)(pixel >> 24);
          byte r = (byte)(pixel >> 16);
          byte g = (byte)(pixel >> 8);
          byte b = (byte)pixel;

          int dx = w2 - x;
          int dy = h2 - y;
          if (width > height) {
            dx = (dx * yfactor) >> 15;
          } else {
            dy = (dy * yfactor) >> 15;
          }

          int sqDist = (dx * dx) + (dy * dy);
          // For 800x600 with Size 0.5, maxSqDist is 250000 and dist is 125000. The corner gives
          // sqDist 180000 and val (70000<<8)/125000 = 143, which squares to 20449, so red 200
          // becomes 62.
          if (sqDist > dist) {
            int val = ((maxSqDist - sqDist) << 8) / distRest;
            val *= val;
            int tr = (r * val) >> 16;
            int tg = (g * val) >> 16;
            int tb = (b * val) >> 16;
            r = (byte)((tr > 255 ? 255 : (tr < 0 ? 0 : tr)));
            g = (byte)((tg > 255 ? 255 : (tg < 0 ? 0 : tg)));
            b = (byte)((tb > 255 ? 255 : (tb < 0 ? 0 : tb)));
            pixel = (a << 24) | (r << 16) | (g << 8) | b;
          }
          result[currentPixel] = pixel;

          currentPixel++;
        }
      }

      return result;
    }

  }

}
