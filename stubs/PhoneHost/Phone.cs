// The example that plays the phone: it creates the app, opens the manifest's default page in the
// root frame, then runs the steps of its command line (see README.md), printing a line for each.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;

namespace PhoneHost {
    public static class Phone {
        public static PhoneApplicationFrame Frame { get; private set; }

        public static PhoneApplicationPage Page { get { return (PhoneApplicationPage)Frame.Content; } }

        // The image that the current page's Image shows.
        public static WriteableBitmap Shown { get { return Page?.Tree().OfType<Image>().FirstOrDefault()?.Source as WriteableBitmap; } }

        public static void Start() {
            var app = new PicFx.App();
            Frame = (PhoneApplicationFrame)app.RootVisual;
            var manifest = XElement.Load(app.GetType().Assembly.GetManifestResourceStream("Properties/WMAppManifest.xml"));
            Frame.Navigate(new Uri("/" + manifest.Descendants("DefaultTask").Single().Attribute("NavigationPage").Value, UriKind.Relative));
        }

        // Runs one step on the UI thread, then waits while a progress bar of the page is visible,
        // a minute at most.
        public static string Step(params string[] step) {
            Frame.Dispatcher.BeginInvoke(() => {
                switch (step[0]) {
                    case "pick": ChooserBase.NextPhoto = step[1]; break;
                    case "tap": Page.ApplicationBar.Buttons.Cast<ApplicationBarMenuItem>().Concat(Page.ApplicationBar.MenuItems.Cast<ApplicationBarMenuItem>()).First(b => b.Text == step[1]).Tap(); break;
                    case "slide": ((Slider)Page.FindName(step[1])).Value = double.Parse(step[2], CultureInfo.InvariantCulture); break;
                    case "back": Frame.PressBackKey(); break;
                    case "shot": using (var file = File.Create(step[1])) Shown.SavePng(file); break;
                    default: throw new ArgumentException("Unknown step: " + step[0]);
                }
            });
            for (int i = 0; i < 600 && Page != null && Page.Tree().OfType<ProgressBar>().Any(p => p.Visibility == Visibility.Visible); i++) Thread.Sleep(100);
            var shown = Shown;
            return string.Join(" ", step) + ": " + (Page == null ? "closed" : Page.GetType().FullName) + " " + (shown == null ? "-" : shown.PixelWidth + "x" + shown.PixelHeight);
        }

        public static void Main(string[] args) {
            Start();
            for (int i = 0; i < args.Length;) {
                int length = args[i] == "back" ? 1 : args[i] == "slide" ? 3 : 2;
                Console.WriteLine(Step(args.Skip(i).Take(length).ToArray()));
                i += length;
            }
        }
    }
}
