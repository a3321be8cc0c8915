using System.Windows.Media;

namespace PicFx.Effects {
  /// <summary>
  /// Each pixel becomes its gray times the colour, as in SketchEffect; alpha is kept.
  /// </summary>
  public class TintEffect {
    public static readonly TintEffect Sepia = new TintEffect(Color.FromArgb(255, 230, 179, 77));

    private readonly Color color;

    public TintEffect(Color color) {
      this.color = color;
    }

    public int[] Process(int[] inputPixels, int width, int height) {
      int[] result = new int[inputPixels.Length];
      int cr = color.R, cg = color.G, cb = color.B;
      for (int i = 0; i < inputPixels.Length; i++) {
        int pixel = inputPixels[i];
        int gr = BlackWhiteEffect.Gray(pixel);
        result[i] = (pixel & ~0xFFFFFF) | (((gr * cr) >> 8) << 16) | (((gr * cg) >> 8) << 8) | ((gr * cb) >> 8);
      }
      return result;
    }
  }
}
