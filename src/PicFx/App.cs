using System.Windows;
using Microsoft.Phone.Controls;

namespace PicFx {
    /// <summary>
    /// The phone creates App and opens the manifest's default task in its root frame.
    /// </summary>
    public class App : Application {
        public App() {
            RootVisual = new PhoneApplicationFrame();
        }
    }
}
