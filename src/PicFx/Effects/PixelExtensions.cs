using System.Windows.Media.Imaging;

namespace PicFx.Effects {
  public static class PixelExtensions {
    /// <summary>
    /// A new bitmap of the given size holding a copy of the pixels.
    /// </summary>
    public static WriteableBitmap ToWriteableBitmap(this int[] pixels, int width, int height) {
      WriteableBitmap result = new WriteableBitmap(width, height);
      pixels.CopyTo(result.Pixels, 0);
      return result;
    }

    /// <summary>
    /// Each channel of pixel1 moves towards pixel2 by weight2 out of 256.
    /// </summary>
    internal static int Mix(int pixel1, int pixel2, int weight2) {
      int result = 0;
      for (int shift = 0; shift < 32; shift += 8) {
        int c1 = (byte)(pixel1 >> shift);
        int c2 = (byte)(pixel2 >> shift);
        result |= ((c1 * (256 - weight2) + c2 * weight2) >> 8) << shift;
      }
      return result;
    }
  }
}
