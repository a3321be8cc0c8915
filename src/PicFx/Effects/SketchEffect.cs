/*
 * Turns an ARGB pixel array into two layers for a pencil-sketch pipeline: a tinted grayscale image
 * with brightness and contrast adjusted, and its negative. Both layers are computed in one pass
 * with fixed-point integer arithmetic. They are returned as a two-element jagged array, with the
 * grayscale layer first and the inverted layer second.
 */
using System;
using System.Windows.Media;

namespace PicFx.Effects {
	public class SketchEffect {
          public Color Color = Colors.White;
          public float BrightnessFactor = 0f; //-1 to 1
          public float ContrastFactor = 0.15f; // -1 to 1
	 

        public int[][] Process(int[] input1Pixels, int width, int height, float blur, float gamma) {
            int[][] result = new int[2][];
            result[0] = new int[input1Pixels.Length];
            result[1] = new int[input1Pixels.Length];
            byte ca = Color.A, cr = Color.R, cg = Color.G, cb = Color.B; //color
            int a, r, g, b;
            // Brightness becomes a signed offset added to each channel. It is zero by default,
            // which skips that step.
            int _bi = (int)(BrightnessFactor * 255);
            float contrast = ((1f + ContrastFactor) / 1f);
            contrast *= contrast;
            // The contrast factor is squared and scaled by 32768. The default 0.15 gives 1.3225,
            // so _c is 43335.
            int _c = (int)(contrast * 0x8000);
            for (int i = 0; i < input1Pixels.Length; i++) {
                int pixelValue = input1Pixels[i];
                a = (byte)(pixelValue >> 24);
                r = (byte)(pixelValue >> 16);
                g = (byte)(pixelValue >> 8);
                b = (byte)pixelValue;
                // The luminance weights sum to 32768, so shifting by 15 keeps the gray value
                // within 0 to 255.
                int gr = ((r * 6966 + g * 23436 + b * 2366) >> 15); // Grayscale
                // Tinting multiplies by the colour and shifts by 8, so a white tint maps 255 to
                // 254. Alpha is scaled the same way.
                a = (a * ca) >> 8;
                r = (gr * cr) >> 8;
                g = (gr * cg) >> 8;
                b = (gr * cb) >> 8;

                if (_bi != 0) {
                    // Brightness
                    int _val = r + _bi;
                    int _vag = g + _bi;
                    int _vab = b + _bi;
                    r = (byte)(_val > 255 ? 255 : _val < 0 ? 0 : _val);
                    g = (byte)(_vag > 255 ? 255 : _vag < 0 ? 0 : _vag);
                    b = (byte)(_vab > 255 ? 255 : _vab < 0 ? 0 : _vab);
                }
                if (_c != 0) {
                    // Contrast
                    int _val = r - 128;
                    int _vag = g - 128;
                    int _vab = b - 128;
                     {
                        _val = (_val * _c) >> 15;
                        _vag = (_vag * _c) >> 15;
                        _vab = (_vab * _c) >> 15;
                    }
                    _val += 128;
                    _vag += 128;
                    _vab += 128;
                    r = (byte)(_val > 255 ? 255 : _val < 0 ? 0 : _val);
                    g = (byte)(_vag > 255 ? 255 : _vag < 0 ? 0 : _vag);
                    b = (byte)(_vab > 255 ? 255 : _vab < 0 ? 0 : _vab);
                }
                
                result[0][i] =  (a << 24) | (r << 16) | (g << 8) | b;
                // The negative is taken after clamping, so each channel of the two layers sums to
                // 255.
                r = (byte)(255 - r);
                g = (byte)(255 - g);
                b = (byte)(255 - b);

                result[1][i] =  (a << 24) | (r << 16) | (g << 8) | b;
               
            }
            return result;
        }

      private static int gammaPixel(int x, float Value) {
        return (byte)Math.Min(255, (int)(Math.Pow(x / 255d, 1f / Value) * 255d + 0.5));
      }

 	}
 

}
