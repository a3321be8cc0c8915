using System;
using System.IO;
using Microsoft.Phone.Controls;
using Microsoft.Xna.Framework.Media;

namespace System.Windows.Media.Imaging {
    // Be sure to enable at least ID_CAP_MEDIALIB_PHOTO in the Manifest file!

    public static class WriteableBitmapMediaLibraryExtensions {
        /// <summary>
        /// Saves the WriteableBitmap to the phoen's MediaLibrary with the given name and the default JPEG quality (100).
        /// </summary>
        /// <param name="bitmap">The WriteableBitmap that we want to save.</param>
        /// <param name="name">The name of the image file.</param>
        /// <exception cref="System.InvalidOperationException">If the image with the same name exists or the the phone is connected to a PC.</exception>
        public static void SaveToMediaLibrary(this WriteableBitmap bitmap, string name) {
            // The default JPEG quality is 100.
            bitmap.SaveToMediaLibrary(name, 100);
        }

        /// <summary>
        /// Saves the WriteableBitmap to the phoen's MediaLibrary with the given name and JPEG quality.
        /// </summary>
        /// <param name="bitmap">The WriteableBitmap that we want to save.</param>
        /// <param name="name">The name of the image file.</param>
        /// <param name="quality">The JPEG quality.</param>
        /// <exception cref="System.InvalidOperationException">If the image with the same name exists or the the phone is connected to a PC.</exception>
        public static void SaveToMediaLibrary(this WriteableBitmap bitmap, string name, int quality) {
            using (MemoryStream ms = new MemoryStream()) {
                // The JPEG is encoded at the bitmap's full pixel size with orientation 0; quality
                // runs from 0 to 100.
                bitmap.SaveJpeg(ms, bitmap.PixelWidth, bitmap.PixelHeight, 0, quality);
                // SaveJpeg leaves the position at the end of the stream, and SavePicture reads
                // from the current position, so the stream is rewound first.
                ms.Seek(0, SeekOrigin.Begin);
                // Add the image to the camera roll
                using (MediaLibrary library = new MediaLibrary()) {
                    // The stream stays open until SavePicture returns and is disposed when the using
                    // block exits.
                    library.SavePicture(name, ms);
                }
            }
        }
    }

}
