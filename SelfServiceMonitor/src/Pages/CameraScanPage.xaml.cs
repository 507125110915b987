using SelfServiceMonitor.PageModels;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace SelfServiceMonitor.Pages
{
    /// <summary>
    /// Camera scan page.
    /// </summary>
    public partial class CameraScanPage : ContentPage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CameraScanPage"/> class.
        /// </summary>
        public CameraScanPage()
        {
            // Keeps the header buttons and title clear of the iOS notch and status bar, since the
            // page background and layout otherwise extend edge to edge.
            On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);
            this.InitializeComponent();
        }
    }
}
