// Stand-in for Silverlight's System.Windows.Media colours and bitmaps, the phone's SaveJpeg
// extension and the bitmap extension library's FromResource and Resize. Pixels are ARGB ints
// (0xAARRGGBB); SkiaSharp decodes, encodes and resamples them.
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using SkiaSharp;

namespace System.Windows.Media {
    public struct Color {
        public byte A { get; private set; }
        public byte R { get; private set; }
        public byte G { get; private set; }
        public byte B { get; private set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b) {
            return new Color { A = a, R = r, G = g, B = b };
        }
    }

    public static class Colors {
        public static Color White { get { return Color.FromArgb(255, 255, 255, 255); } }
    }

    public class ImageSource { }
}

namespace System.Windows.Media.Imaging {
    public class BitmapSource : ImageSource {
        internal int[] pixels = new int[0];

        private int pixelWidth, pixelHeight;

        /// <summary>
        /// Silverlight throws on any thread but the UI thread, while this stub throws only for work
        /// that the UI dispatcher handed elsewhere, and other threads read freely.
        /// </summary>
        public int PixelWidth { get { Threading.Dispatcher.VerifyAccess(); return pixelWidth; } internal set { pixelWidth = value; } }
        public int PixelHeight { get { Threading.Dispatcher.VerifyAccess(); return pixelHeight; } internal set { pixelHeight = value; } }

        internal void SetPixels(SKBitmap bitmap) {
            PixelWidth = bitmap.Width;
            PixelHeight = bitmap.Height;
            pixels = new int[PixelWidth * PixelHeight];
            Marshal.Copy(bitmap.GetPixels(), pixels, 0, pixels.Length);
        }

        internal SKBitmap ToSkia() {
            var bitmap = new SKBitmap(new SKImageInfo(PixelWidth, PixelHeight, SKColorType.Bgra8888, SKAlphaType.Unpremul));
            Marshal.Copy(pixels, 0, bitmap.GetPixels(), pixels.Length);
            return bitmap;
        }

        internal void Encode(Stream stream, SKEncodedImageFormat format, int quality) {
            using (var bitmap = ToSkia()) bitmap.Encode(stream, format, quality);
        }

        // For the host: writes the picture as PNG.
        public void SavePng(Stream stream) {
            Encode(stream, SKEncodedImageFormat.Png, 100);
        }
    }

    public class BitmapImage : BitmapSource {
        // Decodes a JPEG or PNG.
        public void SetSource(Stream streamSource) {
            using (var codec = SKCodec.Create(streamSource))
            using (var bitmap = SKBitmap.Decode(codec, new SKImageInfo(codec.Info.Width, codec.Info.Height, SKColorType.Bgra8888, SKAlphaType.Unpremul))) SetPixels(bitmap);
        }
    }

    public class WriteableBitmap : BitmapSource {
        public WriteableBitmap(int pixelWidth, int pixelHeight) {
            PixelWidth = pixelWidth;
            PixelHeight = pixelHeight;
            pixels = new int[pixelWidth * pixelHeight];
        }

        public WriteableBitmap(BitmapSource source) : this(source.PixelWidth, source.PixelHeight) {
            source.pixels.CopyTo(pixels, 0);
        }

        /// <summary>
        /// Silverlight's WriteableBitmap holds premultiplied ARGB here, while this stub's pixels
        /// carry straight, unpremultiplied alpha.
        /// </summary>
        public int[] Pixels { get { Threading.Dispatcher.VerifyAccess(); return pixels; } }
    }

    public static class WriteableBitmapExtensions {
        public enum Interpolation { Bilinear }

        // Decodes the calling assembly's resource at relativePath.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static WriteableBitmap FromResource(this WriteableBitmap bmp, string relativePath) {
            var image = new BitmapImage();
            using (var stream = Assembly.GetCallingAssembly().GetManifestResourceStream(relativePath)) image.SetSource(stream);
            return new WriteableBitmap(image);
        }

        public static WriteableBitmap Resize(this WriteableBitmap bmp, int width, int height, Interpolation interpolation) {
            var result = new WriteableBitmap(0, 0);
            using (var source = bmp.ToSkia())
            using (var resized = source.Resize(new SKImageInfo(width, height, SKColorType.Bgra8888, SKAlphaType.Unpremul), new SKSamplingOptions(SKFilterMode.Linear))) result.SetPixels(resized);
            return result;
        }
    }

    // The phone's extensions on WriteableBitmap.
    public static class Extensions {
        public static void SaveJpeg(this WriteableBitmap bitmap, Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality) {
            if (targetWidth != bitmap.PixelWidth || targetHeight != bitmap.PixelHeight) bitmap = bitmap.Resize(targetWidth, targetHeight, WriteableBitmapExtensions.Interpolation.Bilinear);
            bitmap.Encode(targetStream, SKEncodedImageFormat.Jpeg, quality);
        }
    }
}
