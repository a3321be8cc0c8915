/*
 * The tint effect first makes a whole tinted copy, Mix then blends it pixel by pixel with the
 * untouched input, and the vignette works on that blend; the bitmap overload runs through the
 * pixel-array one.
 */
using System.Windows.Media;

namespace PicFx.Effects.CompositeEffects {
  /// <summary>
  /// A warm yellow tint mixed over the picture by Tinting (0 to 1), then a vignette.
  /// </summary>
  public class PolaroidEffect : IEffect {
    private readonly TintEffect tintFx = new TintEffect(Color.FromArgb(255, 255, 230, 140));
    private readonly VignetteEffect vignetteFx = new VignetteEffect();

    public string Name { get { return "Polaroid"; } }
    public float Tinting { get; set; }

    public System.Windows.Media.Imaging.WriteableBitmap Process(System.Windows.Media.Imaging.WriteableBitmap input) {
      int width = input.PixelWidth;
      int height = input.PixelHeight;
      return Process(input.Pixels, width, height).ToWriteableBitmap(width, height);
    }

    public int[] Process(int[] inputPixels, int width, int height) {
      int[] result = tintFx.Process(inputPixels, width, height);
      // Tinting becomes a weight out of 256, so 0 keeps the original, 0.5 gives 128 and 1 gives
      // 256, the full tint.
      int weight = (int)(Tinting * 256);
      for (int i = 0; i < result.Length; i++) {
        result[i] = PixelExtensions.Mix(inputPixels[i], result[i], weight);
      }
      return vignetteFx.Process(result, width, height);
    }

  }
}
