/*
 * Each effect has a name and processes either a bitmap or a pixel array.
 */
using System.Windows.Media.Imaging;

namespace PicFx.Effects {
  public interface IEffect {
    string Name { get; }
    WriteableBitmap Process(WriteableBitmap input);
    int[] Process(int[] inputPixels, int width, int height);
  }
}
