using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelfServiceMonitor.Views
{
    /// <summary>
    /// The answers to a lane's request inside the tablet side tab (the lane's OpenControl).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabletBottomsheetView : ContentView
    {
        public TabletBottomsheetView()
        {
            InitializeComponent();
        }
    }
}
