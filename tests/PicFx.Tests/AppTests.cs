/*
 * Tests that drive the app through the Phone host as a user would. Phone.Step feeds it a picked
 * file, taps, slider moves or a back press, and each test then reads Phone.Page and the
 * Phone.Shown bitmap. Each test gets its own temporary pictures folder, passed through an
 * environment variable before Phone.Start. Dispose puts back the static licence and device
 * settings that some tests change. Because that state is static, parallel runs are switched off.
 */
using System.Windows.Media.Imaging;
using Microsoft.Devices;
using Microsoft.Phone.Marketplace;
using Microsoft.Phone.Shell;
using PhoneHost;
using Xunit;

// The app and the stand-in keep static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PicFx.Tests {
    // Drives App, its root frame and MainPage as the host does.
    public class AppTests : IDisposable {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets an empty folder of its
        /// own; the trial-save test relies on it staying empty.
        /// </summary>
        private readonly string pictures = Directory.CreateTempSubdirectory().FullName;

        public AppTests() {
            // Set before Phone.Start so the app runs against this folder, and the save tests look
            // for their files here.
            System.Environment.SetEnvironmentVariable("PHONE_PICTURES", pictures);
            Phone.Start();
        }

        public void Dispose() {
            // These are static, so without this reset a paid-licence or emulator test would leak
            // into whatever test runs next.
            LicenseInformation.Trial = true;
            Microsoft.Devices.Environment.DeviceType = DeviceType.Device;
        }

        // A PNG photo whose columns take the colour of column(x).
        private static string Photo(int width, int height, Func<int, uint> column) {
            var bitmap = new WriteableBitmap(width, height);
            // Pixels is row-major, so i % width is the column; for width 200, i = 250 gives column
            // 50.
            for (int i = 0; i < bitmap.Pixels.Length; i++) bitmap.Pixels[i] = (int)column(i % width);
            // A fresh directory per photo lets every photo keep the same file name.
            var file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "photo.png");
            using (var stream = File.Create(file)) bitmap.SavePng(stream);
            return file;
        }

        private static BitmapImage Decode(string file) {
            var image = new BitmapImage();
            using (var stream = File.OpenRead(file)) image.SetSource(stream);
            return image;
        }

        private static int[] MiddleRow() {
            var shown = Phone.Shown;
            // Starts at row PixelHeight / 2, so for 200x100 it skips 50 × 200 = 10000 pixels and
            // takes 200. The mask drops alpha so pixels compare against 0xFFFFFF.
            return shown.Pixels.Skip(shown.PixelHeight / 2 * shown.PixelWidth).Take(shown.PixelWidth).Select(p => p & 0xFFFFFF).ToArray();
        }

        [Fact]
        public void StartShowsTheDefaultPictureAtMost800PixelsASide() {
            Assert.IsType<MainPage>(Phone.Page);
            Assert.Equal((800, 600), (Phone.Shown.PixelWidth, Phone.Shown.PixelHeight));
        }

        [Fact]
        public void OpenShowsThePickedPhotoScaledAndACancelledPickKeepsThePicture() {
            // 1200x1600 has to come out as 600x800, halved so the longer side is 800.
            Phone.Step("pick", Photo(1200, 1600, x => 0xFF336699));
            Phone.Step("tap", "open");
            var shown = Phone.Shown;
            Assert.Equal((600, 800), (shown.PixelWidth, shown.PixelHeight));
            // Nothing is queued for this second open, so it acts as a cancelled pick; Assert.Same
            // requires the very same bitmap object to remain shown.
            Phone.Step("tap", "open");
            Assert.Same(shown, Phone.Shown);
        }

        [Fact]
        public void CameraAnswersAsOpenAndIsDisabledOnTheEmulator() {
            Phone.Step("pick", Photo(1200, 1600, x => 0xFF336699));
            Phone.Step("tap", "camera");
            Assert.Equal(600, Phone.Shown.PixelWidth);
            // Start runs again after the device type changes, so the rebuilt page's camera button
            // reflects the emulator.
            Microsoft.Devices.Environment.DeviceType = DeviceType.Emulator;
            Phone.Start();
            Assert.False(Phone.Page.ApplicationBar.Buttons.Cast<ApplicationBarIconButton>().Single(b => b.Text == "camera").IsEnabled);
        }

        [Fact]
        public void ApplySketchesTheOriginalWithTheSliders() {
            Phone.Step("pick", Photo(200, 100, x => 0xFF4080C0));
            Phone.Step("tap", "open");
            Phone.Step("tap", "apply");
            // A picture of one flat colour has no edges, so its sketch is white everywhere.
            Assert.All(Phone.Shown.Pixels, p => Assert.Equal(0xFFFFFF, p & 0xFFFFFF));

            // A dark gray half beside a white half: a dark line runs along the edge on the dark side.
            Phone.Step("pick", Photo(200, 100, x => x < 100 ? 0xFF404040 : 0xFFFFFFFF));
            Phone.Step("tap", "open");
            Phone.Step("tap", "apply");
            int[] row = MiddleRow();
            // Columns of the middle row that are not white, meaning where the sketch drew a line.
            int[] line = Enumerable.Range(0, 200).Where(x => row[x] != 0xFFFFFF).ToArray();
            Assert.Contains(99, line);
            // The gray half ends at column 99, so the line must stay on the dark side within 20
            // pixels of the edge.
            Assert.All(line, x => Assert.InRange(x, 80, 99));
            Assert.True(row[99] < 0x404040);

            // Slider values arrive as text; a blur of 8 should widen the line, giving more
            // non-white pixels than the default run.
            Phone.Step("slide", "blurSlide", "8");
            Phone.Step("tap", "apply");
            Assert.True(MiddleRow().Count(p => p != 0xFFFFFF) > line.Length);
            // The blur stays at 8 here, and the edge pixel is compared with the first,
            // default-slider run.
            Phone.Step("slide", "luminanceSlide", "2");
            Phone.Step("tap", "apply");
            Assert.True(MiddleRow()[99] > row[99]);
        }

        [Fact]
        public void BackClearsTheBackStackDisablesThePageAndGoesBack() {
            // Navigating again puts the first page on the back stack, so the test can check that
            // back clears it.
            Phone.Frame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
            var page = Phone.Page;
            Assert.NotEmpty(page.NavigationService.BackStack);
            Phone.Step("back");
            Assert.Empty(page.NavigationService.BackStack);
            Assert.False(page.IsEnabled || page.IsHitTestVisible);
            Assert.All(page.ApplicationBar.Buttons.Cast<ApplicationBarIconButton>(), b => Assert.False(b.IsEnabled));
            // After back, no page is left in the frame.
            Assert.Null(Phone.Page);
        }

        [Fact]
        public void SaveInTrialOpensTheUpgradePageAndWritesNothing() {
            Phone.Step("tap", "save");
            Assert.IsType<ArtLove.Upgrade>(Phone.Page);
            // No file, nor any directory, may appear in the pictures folder.
            Assert.Empty(Directory.GetFileSystemEntries(pictures));
        }

        [Fact]
        public void SavePaidWritesTheShownPictureAndAsksToUnplugWhenTheNameIsTaken() {
            LicenseInformation.Trial = false;
            Phone.Step("tap", "save");
            // The saved JPEG must match the shown picture's 800x600 size.
            var saved = Decode(Assert.Single(Directory.GetFiles(pictures, "Sketch_*.jpg")));
            Assert.Equal((800, 600), (saved.PixelWidth, saved.PixelHeight));

            // Takes the name for this second and the next nine, in the same format, so the next
            // save collides even if it runs a few seconds later.
            for (int s = 0; s < 10; s++) File.Create(Path.Combine(pictures, string.Format("Sketch_{0:yyyy-MM-dd_hh-mm-ss-tt}.jpg", DateTime.Now.AddSeconds(s)))).Dispose();
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            // Console is restored in finally so that a failing save cannot leave later tests
            // writing into this StringWriter.
            try {
                Phone.Step("tap", "save");
            } finally {
                Console.SetOut(console);
            }
            Assert.Contains("Please remove your phone from Zune", output.ToString());
        }

        [Fact]
        public void AboutOpensTheAboutPage() {
            Phone.Step("tap", "about");
            Assert.IsType<AboutPage>(Phone.Page);
        }

        [Fact]
        public void SaveToMediaLibraryWritesAJpegOfTheBitmap() {
            // The extension method writes the named file straight into the pictures folder.
            new WriteableBitmap(30, 20).SaveToMediaLibrary("plain.jpg");
            var saved = Decode(Path.Combine(pictures, "plain.jpg"));
            Assert.Equal((30, 20), (saved.PixelWidth, saved.PixelHeight));
        }
    }
}
