using System.Reflection;
using Microsoft.Phone.Controls;

namespace PicFx {
    public partial class AboutPage : PhoneApplicationPage {
        /// <summary>
        /// Shows the app's name and version, as its assembly gives them.
        /// </summary>
        public AboutPage() {
            InitializeComponent();
            AssemblyName app = GetType().Assembly.GetName();
            AppTitle.Text = app.Name + " " + app.Version;
        }
    }
}
