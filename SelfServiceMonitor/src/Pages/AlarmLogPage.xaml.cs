/*
 * Code-behind for the alarm log page; the constructor only builds the XAML-defined layout through
 * InitializeComponent.
 */
using Microsoft.Extensions.Logging;
using Mobile.Xamarin.Controls.PosPage;
using SelfServiceMonitor.PageModels;
using SelfServiceMonitor.Views;
using Xamarin.Forms.Xaml;

namespace SelfServiceMonitor.Pages
{
    public partial class AlarmLogPage : PosContentPage
    {
        public AlarmLogPage()
        {
            InitializeComponent();
        }
    }
}
