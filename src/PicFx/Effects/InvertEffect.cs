/*
 * Produces the negative of an ARGB pixel array by subtracting each colour channel from 255 and
 * leaving alpha unchanged. The bitmap overload unpacks the bitmap's pixels, runs the array
 * overload and wraps the result at the same size.
 */
using System.Windows.Media;

namespace PicFx.Effects {
  public class InvertEffect : IEffect {

    public string Name { get { return "Invert"; } }
    public Color Color { get; set; }

    public System.Windows.Media.Imaging.WriteableBitmap Process(System.Windows.Media.Imaging.WriteableBitmap input) {
      int width = input.PixelWidth;
      int height = input.PixelHeight;
      return Process(input.Pixels, width, height).ToWriteableBitmap(width, height);
    }

    public int[] Process(int[] inputPixels, int width, int height) {
      int[] result = new int[inputPixels.Length];
      byte ca = Color.A, cr = Color.R, cg = Color.G, cb = Color.B; //color
      for (int i = 0; i < inputPixels.Length; i++) {
        int pixelValue = inputPixels[i];
        byte a = (byte)(pixelValue >> 24);
        byte r = (byte)(pixelValue >> 16);
        byte g = (byte)(pixelValue >> 8);
        byte b = (byte)pixelValue;
        // Each channel maps to its complement, so 30 becomes 225. The results go into a new array,
        // and the input stays untouched.
        r = (byte)(255 - r);
        g = (byte)(255 - g);
        b = (byte)(255 - b);
        result[i] = (a << 24) | (r << 16) | (g << 8) | b;
      }
      return result;
    }
  }

}
