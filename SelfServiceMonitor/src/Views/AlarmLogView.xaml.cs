using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelfServiceMonitor.Views
{
    /// <summary>
    /// The alarm log of a lane: the answered and inactive requests of its sale, oldest first.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlarmLogView : ContentView
    {
        public AlarmLogView()
        {
            InitializeComponent();
        }
    }
}
