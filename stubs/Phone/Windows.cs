// Stand-in for Silverlight for Windows Phone's System.Windows: elements, the application, the
// UI thread's dispatcher (a lock stands for that thread), the message box and navigation.
using System.ComponentModel;
using Microsoft.Phone.Controls;

namespace System.Windows {
    public class DependencyObject {
        // Attached property values, such as Grid.Row, by owner and name.
        internal readonly Dictionary<string, object> Attached = new Dictionary<string, object>();

        public Threading.Dispatcher Dispatcher { get { return Threading.Dispatcher.UI; } }
    }

    public enum Visibility { Visible, Collapsed }

    public class UIElement : DependencyObject {
        public Visibility Visibility { get; set; }
        public bool IsHitTestVisible { get; set; } = true;

        internal virtual IEnumerable<UIElement> Inner { get { return Enumerable.Empty<UIElement>(); } }

        // For the host: this element and all it holds.
        public IEnumerable<UIElement> Tree() {
            return Inner.SelectMany(e => e.Tree()).Prepend(this);
        }
    }

    public class FrameworkElement : UIElement {
        // The x:Name scope that XAML loading fills for its root.
        internal Dictionary<string, object> Names = new Dictionary<string, object>();

        public double ActualWidth { get; private set; }
        public double ActualHeight { get; private set; }
        public event EventHandler<RoutedEventArgs> Loaded;
        public event EventHandler LayoutUpdated;

        public object FindName(string name) {
            return Names.GetValueOrDefault(name);
        }

        internal void RaiseLoaded() {
            Loaded?.Invoke(this, new RoutedEventArgs());
        }

        // A layout pass gives the element its size.
        internal void Arrange(Size size) {
            ActualWidth = size.Width;
            ActualHeight = size.Height;
            LayoutUpdated?.Invoke(this, EventArgs.Empty);
        }
    }

    public struct Size {
        public Size(double width, double height) {
            Width = width;
            Height = height;
        }

        public double Width { get; }
        public double Height { get; }
    }

    public class RoutedEventArgs : EventArgs { }

    public class RoutedPropertyChangedEventArgs<T> : RoutedEventArgs {
        public RoutedPropertyChangedEventArgs(T oldValue, T newValue) {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public T OldValue { get; }
        public T NewValue { get; }
    }

    public class Application {
        public Application() {
            Current = this;
        }

        public static Application Current { get; private set; }
        public UIElement RootVisual { get; set; }

        // Loads the XAML at resourceLocator, from the component's assembly, into the component.
        public static void LoadComponent(object component, Uri resourceLocator) {
            Xaml.Load((FrameworkElement)component, resourceLocator);
        }
    }

    public static class MessageBox {
        public static void Show(string messageBoxText) {
            Console.WriteLine(messageBoxText);
        }
    }
}

namespace System.Windows.Threading {
    public class Dispatcher {
        internal static readonly Dispatcher UI = new Dispatcher();
        // Set while the UI thread runs, and carried into the work that it hands to other threads.
        private static readonly AsyncLocal<bool> fromUI = new AsyncLocal<bool>();

        // Runs the action at once, one at a time, as the UI thread would.
        public void BeginInvoke(Action a) {
            lock (this) {
                bool was = fromUI.Value;
                fromUI.Value = true;
                try { a(); } finally { fromUI.Value = was; }
            }
        }

        // As on the phone, work that the UI thread handed to another thread may not read its bitmaps.
        internal static void VerifyAccess() {
            if (fromUI.Value && !Monitor.IsEntered(UI)) throw new UnauthorizedAccessException("Invalid cross-thread access.");
        }
    }
}

namespace System.Windows.Navigation {
    public class NavigationService {
        private readonly PhoneApplicationFrame frame;
        private readonly Stack<PhoneApplicationPage> back = new Stack<PhoneApplicationPage>();

        internal NavigationService(PhoneApplicationFrame frame) {
            this.frame = frame;
        }

        public IEnumerable<PhoneApplicationPage> BackStack { get { return back; } }

        public void RemoveBackEntry() {
            back.Pop();
        }

        // Creates the x:Class of the app's XAML at source and shows it.
        public bool Navigate(Uri source) {
            var app = Application.Current.GetType().Assembly;
            var page = (PhoneApplicationPage)Activator.CreateInstance(app.GetType(Xaml.Read(app, source).Attribute(Xaml.X + "Class").Value));
            if (frame.Content != null) back.Push((PhoneApplicationPage)frame.Content);
            Show(page);
            return true;
        }

        // With an empty back stack the app closes and the frame shows nothing.
        internal void GoBack() {
            if (back.Count == 0) frame.Content = null;
            else Show(back.Pop());
        }

        private void Show(PhoneApplicationPage page) {
            page.NavigationService = this;
            frame.Content = page;
            page.RaiseLoaded();
            foreach (var element in frame.Tree().OfType<FrameworkElement>().ToList()) element.Arrange(new Size(480, 800));
        }
    }
}
