/*
 * Blends two same-sized ARGB pixel arrays in a colour-dodge style and then applies a gamma curve,
 * or applies only the gamma curve to one array. Channels are unpacked by shifting, processed as
 * bytes, and repacked with the first array's alpha.
 */
using System;

namespace PicFx.Effects {
	public class BlendingEffect {
		public BlendingEffect() {
		}

      /// <summary>
      /// Index i of the second array is read for every i of the first, so it must be at least as
      /// long. The first array is the base in blend and supplies the alpha of each result pixel.
      /// </summary>
      public static int[] Process(int[] input1Pixels, int[] input2Pixels, int width, int height, float value) {
        int[] resultPixels = new int[input1Pixels.Length];
        for (int i = 0; i < input1Pixels.Length; i++) {
          int pixel1 = input1Pixels[i];
          byte a = (byte)(pixel1 >> 24);
          byte r = (byte)(pixel1 >> 16);
          byte g = (byte)(pixel1 >> 8);
          byte b = (byte)pixel1;
          int pixel2 = input2Pixels[i];
          byte a2 = (byte)(pixel2 >> 24);
          byte r2 = (byte)(pixel2 >> 16);
          byte g2 = (byte)(pixel2 >> 8);
          byte b2 = (byte)pixel2;
          byte br = (byte)blend(r, r2);
          byte bg = (byte)blend(g, g2);
          byte bb = (byte)blend(b, b2);
          br = gammaPixel(br, value);
          bg = gammaPixel(bg, value);
          bb = gammaPixel(bb, value);
          resultPixels[i] = (a << 24) | (br << 16) | (bg << 8) | (bb);
        }
        return resultPixels;
       
      }

      private static int blend(int v1, int v2) {
        // Divides the second value, scaled by 256, by the headroom left in the first: v1=128,
        // v2=100 gives 25600/127 = 201. A full 255 base returns 255 directly, so the divisor is
        // never zero.
        return (v1 == 255) ? v1 : Math.Min(255, ((v2 << 8) / (255 - v1)));
      }

      public static int[] ProcessGamma(int[] input1Pixels, int width, int height, float value) {
        int[] resultPixels = new int[input1Pixels.Length];
        for (int i = 0; i < input1Pixels.Length; i++) {
          int pixel1 = input1Pixels[i];
          byte a = (byte)(pixel1 >> 24);
          byte r = (byte)(pixel1 >> 16);
          byte g = (byte)(pixel1 >> 8);
          byte b = (byte)pixel1;
          byte br = gammaPixel(r, value);
          byte bg = gammaPixel(g, value);
          byte bb = gammaPixel(b, value);
          resultPixels[i] = (a << 24) | (br << 16) | (bg << 8) | (bb);
        }
        return resultPixels;

      }

      private static byte gammaPixel(int x, float Value) {
        // Raises the normalized value to the power 1/Value and rounds. Value 0.5 squares it, so
        // 128 becomes 64, while values above 1 brighten.
        return (byte)Math.Min(255, (int)(Math.Pow(x / 255d, 1f / Value) * 255d + 0.5));
      }


     
	}
}
