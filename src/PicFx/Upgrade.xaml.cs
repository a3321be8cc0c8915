using Microsoft.Phone.Controls;
using Microsoft.Phone.Marketplace;

namespace ArtLove {
    public partial class Upgrade : PhoneApplicationPage {
        public Upgrade() {
            InitializeComponent();
        }

        /// <summary>
        /// True while the store's licence for the app is a trial.
        /// </summary>
        public static bool IsTrial() {
            return new LicenseInformation().IsTrial();
        }
    }
}
