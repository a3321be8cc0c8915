/*
 * Turns a picture gray: red, green and blue of each pixel become one weighted sum, and the bitmap
 * overload runs through the pixel-array one.
 */
namespace PicFx.Effects {
  /// <summary>
  /// Each pixel becomes its gray; alpha is kept.
  /// </summary>
  public class BlackWhiteEffect : IEffect {

    public string Name { get { return "BlackWhite"; } }

    public System.Windows.Media.Imaging.WriteableBitmap Process(System.Windows.Media.Imaging.WriteableBitmap input) {
      int width = input.PixelWidth;
      int height = input.PixelHeight;
      return Process(input.Pixels, width, height).ToWriteableBitmap(width, height);
    }

    public int[] Process(int[] inputPixels, int width, int height) {
      int[] result = new int[inputPixels.Length];
      for (int i = 0; i < inputPixels.Length; i++) {
        int pixel = inputPixels[i];
        int gr = Gray(pixel);
        // Only alpha survives the mask, and the gray fills all three colour bytes.
        result[i] = (pixel & ~0xFFFFFF) | (gr << 16) | (gr << 8) | gr;
      }
      return result;
    }

    /// <summary>
    /// SketchEffect's weights, which sum to 32768.
    /// </summary>
    internal static int Gray(int pixel) {
      // The shift by 15 divides by the weights' sum, so 0xFF102030 gives 974976 >> 15 = 29, and
      // white stays 255.
      return ((byte)(pixel >> 16) * 6966 + (byte)(pixel >> 8) * 23436 + (byte)pixel * 2366) >> 15;
    }
  }

}
