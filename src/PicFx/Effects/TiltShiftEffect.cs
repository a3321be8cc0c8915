namespace PicFx.Effects {
  /// <summary>
  /// Rows between UpperFallOff and LowerFallOff, fractions of the height, stay sharp. Above and
  /// below them each row blends towards a Gaussian blur, fully blurred at the picture's edge.
  /// </summary>
  public class TiltShiftEffect : IEffect {
    private readonly GaussianBlurEffect blurFx = new GaussianBlurEffect(4f);

    public string Name { get { return "TiltShift"; } }
    public float UpperFallOff { get; set; }
    public float LowerFallOff { get; set; }

    public System.Windows.Media.Imaging.WriteableBitmap Process(System.Windows.Media.Imaging.WriteableBitmap input) {
      int width = input.PixelWidth;
      int height = input.PixelHeight;
      return Process(input.Pixels, width, height).ToWriteableBitmap(width, height);
    }

    public int[] Process(int[] inputPixels, int width, int height) {
      int[] blurred = blurFx.Process(inputPixels, width, height);
      int[] result = new int[inputPixels.Length];
      int upper = (int)(UpperFallOff * height);
      int lower = (int)(LowerFallOff * height);
      for (int y = 0; y < height; y++) {
        // The blurred share out of 256.
        int weight = y < upper ? ((upper - y) << 8) / upper : y >= lower ? ((y - lower + 1) << 8) / (height - lower) : 0;
        for (int i = y * width; i < (y + 1) * width; i++) {
          result[i] = PixelExtensions.Mix(inputPixels[i], blurred[i], weight);
        }
      }
      return result;
    }

  }

}
