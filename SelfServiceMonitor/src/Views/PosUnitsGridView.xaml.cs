/*
 * Xamarin.Forms content view whose layout is declared in XAML that is compiled at build time.
 */
using SelfServiceMonitor.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelfServiceMonitor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PosUnitsGridView : ContentView
    {
        public PosUnitsGridView()
        {
            // Builds the XAML-declared elements; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
