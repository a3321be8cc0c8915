/*
 * Builds a sepia look by running the sepia tint and then a mild contrast boost over the pixels,
 * with each step taking the previous step's output.
 */
namespace PicFx.Effects.CompositeEffects {
  public class SepiaEffect : IEffect {
    private readonly TintEffect tintFx;
    private readonly BrightnessContrastEffect contrastFx;

    public string Name { get { return "Sepia"; } }
    /// <summary>
    /// Forwards to the inner contrast effect, whose starting value is set to 0.05 in the
    /// constructor.
    /// </summary>
    public float ContrastFactor {
      get {
        return contrastFx.ContrastFactor;
      }
      set {
        contrastFx.ContrastFactor = value;
      }
    }

    public SepiaEffect() {
      tintFx = TintEffect.Sepia;
      contrastFx = new BrightnessContrastEffect { ContrastFactor = 0.05f };
    }

    public System.Windows.Media.Imaging.WriteableBitmap Process(System.Windows.Media.Imaging.WriteableBitmap input) {
      int width = input.PixelWidth;
      int height = input.PixelHeight;
      // Reads the bitmap's pixel array and size, then wraps the processed array back into a bitmap
      // of the same size.
      return Process(input.Pixels, width, height).ToWriteableBitmap(width, height);
    }

    public int[] Process(int[] inputPixels, int width, int height) {
        int[] result = tintFx.Process(inputPixels, width, height);
        result = contrastFx.Process(result, width, height);
        return result;
    }

  }
}
