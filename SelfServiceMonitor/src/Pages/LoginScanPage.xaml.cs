/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time.
 */
using Mobile.Xamarin.Infrastructure.AppColors;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelfServiceMonitor.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoginScanPage : ContentPage
	{
		public LoginScanPage ()
		{
			// Loads the page's XAML; named elements stay null until this runs.
			InitializeComponent ();
		}
	}
}
