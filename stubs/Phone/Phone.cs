// Stand-in for the Windows Phone SDK: Microsoft.Phone's page, frame, shell, tasks and store
// licence, Microsoft.Devices and XNA's media library, with what the host needs to pick a photo,
// tap the app bar and press the back key.
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls {
    public class PhoneApplicationPage : UserControl {
        public ApplicationBar ApplicationBar { get; set; }
        public NavigationService NavigationService { get; internal set; }
        public bool IsEnabled { get; set; } = true;
        public string SupportedOrientations { get; set; }
        public string Orientation { get; set; }

        protected virtual void OnBackKeyPress(CancelEventArgs e) { }

        internal void BackKeyPress(CancelEventArgs e) {
            OnBackKeyPress(e);
        }
    }

    public class PhoneApplicationFrame : UserControl {
        private readonly NavigationService navigation;

        public PhoneApplicationFrame() {
            navigation = new NavigationService(this);
        }

        public bool Navigate(Uri source) {
            return navigation.Navigate(source);
        }

        // For the host: the back key goes back unless the page cancels it.
        public void PressBackKey() {
            var e = new CancelEventArgs();
            ((PhoneApplicationPage)Content).BackKeyPress(e);
            if (!e.Cancel) navigation.GoBack();
        }
    }
}

namespace Microsoft.Phone.Shell {
    public class ApplicationBar {
        public bool IsVisible { get; set; }
        public bool IsMenuEnabled { get; set; }
        public IList Buttons { get; } = new List<object>();
        public IList MenuItems { get; } = new List<object>();
    }

    public class ApplicationBarMenuItem {
        public string Text { get; set; }
        public bool IsEnabled { get; set; } = true;
        public event EventHandler Click;

        // For the host: a tap on an enabled item clicks it.
        public void Tap() {
            if (IsEnabled) Click?.Invoke(this, EventArgs.Empty);
        }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem {
        public Uri IconUri { get; set; }
    }

    public static class SystemTray {
        public static void SetIsVisible(DependencyObject element, bool isVisible) {
            element.Attached["SystemTray.IsVisible"] = isVisible;
        }
    }
}

namespace Microsoft.Phone.Tasks {
    public enum TaskResult { OK, Cancel }

    public class PhotoResult : EventArgs {
        public TaskResult TaskResult { get; internal set; }
        public Stream ChosenPhoto { get; internal set; }
    }

    // Show answers at once: with the photo that the host picked, or cancelled with none.
    public class ChooserBase {
        // For the host: the file that the next chooser or camera answers with.
        public static string NextPhoto;

        public event EventHandler<PhotoResult> Completed;

        public void Show() {
            var result = new PhotoResult { TaskResult = NextPhoto == null ? TaskResult.Cancel : TaskResult.OK };
            if (NextPhoto != null) result.ChosenPhoto = new MemoryStream(File.ReadAllBytes(NextPhoto));
            NextPhoto = null;
            Completed?.Invoke(this, result);
        }
    }

    public class PhotoChooserTask : ChooserBase { }

    public class CameraCaptureTask : ChooserBase { }
}

namespace Microsoft.Phone.Marketplace {
    // The store stand-in answers unpaid; only the tests' own call can set it paid.
    public class LicenseInformation {
        internal static bool Trial = true;

        public bool IsTrial() {
            return Trial;
        }
    }
}

namespace Microsoft.Devices {
    public enum DeviceType { Emulator, Device }

    public static class Environment {
        public static DeviceType DeviceType { get; internal set; } = DeviceType.Device;
    }
}

namespace Microsoft.Xna.Framework.Media {
    // The picture library is the folder that PHONE_PICTURES names, else Pictures in the current directory.
    public class MediaLibrary : IDisposable {
        // The phone's library holds native resources; the folder holds none.
        public void Dispose() { }

        public void SavePicture(string name, Stream source) {
            var folder = System.Environment.GetEnvironmentVariable("PHONE_PICTURES") ?? "Pictures";
            var path = Path.Combine(Directory.CreateDirectory(folder).FullName, name);
            if (File.Exists(path)) throw new InvalidOperationException("A picture named " + name + " exists.");
            using (var file = File.Create(path)) source.CopyTo(file);
        }
    }
}
