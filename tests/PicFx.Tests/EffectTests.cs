/*
 * Unit tests for the effects, which take a flat ARGB int array with its width and height, plus the
 * list of effects offered to the user. The helpers build opaque gray pixels and pull out single
 * channels. Edge is a fixed 40x30 picture with a sharp black-white boundary that the blur tests
 * measure against. Most checks are orderings or ranges; only the blending test pins exact values.
 */
using System.Windows.Media.Imaging;
using PicFx.Effects;
using PicFx.Effects.CompositeEffects;
using PicFx.ViewModels;
using Xunit;

namespace PicFx.Tests {
    public class EffectTests {
        private static int Gray(int value) {
            // The unchecked cast is needed because 0xFF000000 does not fit in an int; Gray(128)
            // gives 0xFF808080.
            return unchecked((int)0xFF000000) | value << 16 | value << 8 | value;
        }

        /// <summary>
        /// Shifting and then casting to byte keeps only the low eight bits, which is the wanted
        /// channel.
        /// </summary>
        private static byte R(int pixel) { return (byte)(pixel >> 16); }
        private static byte G(int pixel) { return (byte)(pixel >> 8); }
        private static byte B(int pixel) { return (byte)pixel; }

        // 40x30: black on the left half, white on the right.
        private static readonly int[] Edge = Enumerable.Range(0, 1200).Select(i => i % 40 < 20 ? Gray(0) : Gray(255)).ToArray();

        [Fact]
        public void EffectListHoldsFiveEffectsWithThumbnailsThatProcessBitmaps() {
            var items = new EffectItems();
            // Names are compared in order, so the list order is part of what is tested.
            Assert.Equal(new[] { "BlackWhite", "Sepia", "TiltShift", "Pola", "Invert" }, items.Select(i => i.Name));
            Assert.All(items, item => {
                Assert.True(((BitmapSource)item.Thumbnail).PixelWidth > 0);
                var result = item.Effect.Process(new WriteableBitmap(40, 30));
                Assert.Equal((40, 30), (result.PixelWidth, result.PixelHeight));
            });
        }

        [Fact]
        public void ColourEffectsInvertGrayAndTint() {
            int[] pixels = { unchecked((int)0xFF102030), 0x40C06020 };
            // Inverting twice must restore both pixels exactly, including the 0x40 alpha of the
            // second one.
            Assert.Equal(pixels, new InvertEffect().Process(new InvertEffect().Process(pixels, 2, 1), 2, 1));
            int[] gray = new BlackWhiteEffect().Process(pixels, 2, 1);
            Assert.All(gray, p => Assert.True(R(p) == G(p) && G(p) == B(p)));
            // The unsigned shift reads alpha as 0x40; it shows that the gray conversion keeps
            // alpha.
            Assert.Equal(0x40, gray[1] >>> 24);

            int sepia = new SepiaEffect().Process(new[] { Gray(128) }, 1, 1)[0];
            Assert.True(R(sepia) > G(sepia) && G(sepia) > B(sepia));
            int[] twoGrays = { Gray(96), Gray(160) };
            // Measures how far apart two grays end up in red; a higher ContrastFactor must widen
            // the gap.
            Func<float, int> spread = contrast => {
                int[] result = new SepiaEffect { ContrastFactor = contrast }.Process(twoGrays, 2, 1);
                return R(result[1]) - R(result[0]);
            };
            Assert.True(spread(0.5f) > spread(0f));
        }

        [Fact]
        public void VignetteKeepsTheCentreAndPolaroidTintsAndBothDarkenTheCorners() {
            int[] white = Enumerable.Repeat(Gray(255), 1200).ToArray();
            int[] vignette = new VignetteEffect().Process(white, 40, 30);
            // Index 620 is row 15, column 20, the centre of 40x30; there the vignette leaves white
            // unchanged.
            Assert.Equal(white[620], vignette[620]);
            Assert.True(R(vignette[0]) < 128);

            int[] polaroid = new PolaroidEffect { Tinting = 0.8f }.Process(white, 40, 30);
            Assert.True(R(polaroid[620]) > B(polaroid[620]));
            // The corner's red must fall below half of the centre's red.
            Assert.True(R(polaroid[0]) < R(polaroid[620]) / 2);
        }

        [Fact]
        public void BlursKeepAFlatPictureAndSoftenAnEdge() {
            int[] flat = Enumerable.Repeat(Gray(77), 1200).ToArray();
            Assert.Equal(flat, new GaussianBlurEffect(3f).Process(flat, 40, 30));
            int[] blurred = new GaussianBlurEffect(3f).Process(Edge, 40, 30);
            // 619 and 620 sit on either side of the boundary in row 15, so the blur pulls each
            // toward the other. Index 600 is column 0, far enough away to stay black.
            Assert.InRange(R(blurred[619]), 1, 127);
            Assert.InRange(R(blurred[620]), 128, 254);
            Assert.Equal(Edge[600], blurred[600]);

            int[] tilted = new TiltShiftEffect { UpperFallOff = 0.2f, LowerFallOff = 1.0f }.Process(Edge, 40, 30);
            // Row 15 (indices 600 to 639) must stay sharp, while index 19 at the top edge is
            // blurred.
            Assert.Equal(Edge.Skip(600).Take(40), tilted.Skip(600).Take(40));
            Assert.InRange(R(tilted[19]), 1, 254);
        }

        [Fact]
        public void BlendingDodgesThenAppliesGamma() {
            // Exact results at factor 1 and gamma 0.5, so any change in the arithmetic or rounding
            // shows up here.
            Assert.Equal(201, R(BlendingEffect.Process(new[] { Gray(128) }, new[] { Gray(100) }, 1, 1, 1f)[0]));
            Assert.Equal(64, R(BlendingEffect.ProcessGamma(new[] { Gray(128) }, 1, 1, 0.5f)[0]));
        }
    }
}
