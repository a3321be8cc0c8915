namespace PicFx.Effects {
  /// <summary>
  /// Contrast as SketchEffect applies it: each channel moves away from 128 by the squared factor,
  /// kept in Q15 fixed point; alpha is kept.
  /// </summary>
  public class BrightnessContrastEffect {
    public float ContrastFactor { get; set; } // -1 to 1

    public int[] Process(int[] inputPixels, int width, int height) {
      int[] result = new int[inputPixels.Length];
      float contrast = 1f + ContrastFactor;
      int c = (int)(contrast * contrast * 0x8000);
      for (int i = 0; i < inputPixels.Length; i++) {
        int pixel = inputPixels[i];
        result[i] = (pixel & ~0xFFFFFF) | (Contrast(pixel >> 16, c) << 16) | (Contrast(pixel >> 8, c) << 8) | Contrast(pixel, c);
      }
      return result;
    }

    private static int Contrast(int channel, int c) {
      int value = ((((byte)channel - 128) * c) >> 15) + 128;
      return value > 255 ? 255 : value < 0 ? 0 : value;
    }
  }
}
