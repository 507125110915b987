/*
 * Code-behind for a content view whose layout comes from its paired, compiled XAML markup.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using SelfServiceMonitor.Models;
using Rg.Plugins.Popup.Services;
using Xamarin.CommunityToolkit.UI.Views;
using Mobile.Xamarin.Infrastructure.AppColors;


namespace SelfServiceMonitor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserInfoView : ContentView
    {
        public UserInfoView()
        {
            // Builds the controls declared in the XAML; without this call the view stays empty.
            InitializeComponent();
        }
    }
}
