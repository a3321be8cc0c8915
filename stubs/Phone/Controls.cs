// Stand-in for Silverlight's System.Windows.Controls: the panels and controls the app's XAML uses.
namespace System.Windows.Controls {
    public class Panel : FrameworkElement {
        public List<UIElement> Children { get; } = new List<UIElement>();

        internal override IEnumerable<UIElement> Inner { get { return Children; } }
    }

    public class Grid : Panel {
        public List<RowDefinition> RowDefinitions { get; } = new List<RowDefinition>();
        public string Background { get; set; }

        public static void SetRow(UIElement element, int value) {
            element.Attached["Grid.Row"] = value;
        }
    }

    public class RowDefinition {
        public string Height { get; set; }
    }

    public class UserControl : FrameworkElement {
        public UIElement Content { get; set; }

        internal override IEnumerable<UIElement> Inner { get { return Content == null ? base.Inner : new[] { Content }; } }
    }

    public class Image : FrameworkElement {
        public Media.ImageSource Source { get; set; }
    }

    public class TextBlock : FrameworkElement {
        public string Text { get; set; }
    }

    public class ProgressBar : FrameworkElement {
        public bool IsIndeterminate { get; set; }
    }

    public class Slider : FrameworkElement {
        private double value;

        public double Minimum { get; set; }
        public double Maximum { get; set; }
        public event EventHandler<RoutedPropertyChangedEventArgs<double>> ValueChanged;

        public double Value {
            get { return value; }
            set {
                var old = this.value;
                this.value = value;
                // Unlike Silverlight's Slider, this stub keeps a value outside Minimum to Maximum
                // and raises ValueChanged even when the value is unchanged.
                ValueChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<double>(old, value));
            }
        }
    }
}
