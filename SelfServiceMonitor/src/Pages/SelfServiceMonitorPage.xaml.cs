/*
 * Page code-behind that adapts its layout to the device and takes over the hardware back button.
 * On tablets, each change in allocated size queues a relayout on the main thread, which sets the
 * bound page model's column setup from the display orientation. Back presses close a visible toast
 * first, or else ask the page model to log out.
 */
using System.ComponentModel;
using System.Linq;
using AsyncAwaitBestPractices;
using Mobile.Xamarin.Controls.BottomSheet;
using Mobile.Xamarin.FreshMvvm.CoreMethods.BottomSheets;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace SelfServiceMonitor.Pages
{
    [DesignTimeVisible(false)]
    public partial class SelfServiceMonitorPage
    {
        bool _isTablet;
        /// <summary>
        /// Last allocated size, so repeated callbacks with an unchanged size cause no relayout.
        /// </summary>
        double _width;
        double _height;

        public SelfServiceMonitorPage()
        {
            InitializeComponent();
            _isTablet = (DeviceInfo.Idiom == DeviceIdiom.Tablet);

            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                // On iOS every item is sized like the first one measured.
                outerCollectionView.ItemSizingStrategy = ItemSizingStrategy.MeasureFirstItem;
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Phones keep the layout set at construction.
            if (!_isTablet) return;

            if (width != _width || height != _height)
            {
                _width = width;
                _height = height;

                Device.BeginInvokeOnMainThread(() => { UpdateLayout(); });
            }
        }

        private void UpdateLayout()
        {
            if (BindingContext is not PageModels.SelfServiceMonitorPageModel model)
                return;

            // Portrait gives one column; landscape leaves the arrangement to the page model.
            if (DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Portrait)
            {
                model.NumberOfPosUnitColumns = 1;
            }
            else
            {
                model.SetHorizontalViewType();
            }
        }

        protected override bool OnBackButtonPressed()
        {
            var pageModel = this.BindingContext as SelfServiceMonitor.PageModels.SelfServiceMonitorPageModel;

            // Falls back to default handling while a bottom sheet is open or no page model is
            // bound.
            if (pageModel is null || pageModel.CoreMethods.BottomSheetNavigation.Stack.Any())
                return base.OnBackButtonPressed();

            if (Toast is not null)
            {
                HideToast().SafeFireAndForget();
            }
            else
            {
                pageModel.AskLogoutCommand.Execute(null);
            }
            
            // True marks the back press as handled, so the page stays.
            return true;
        }
    }
}
