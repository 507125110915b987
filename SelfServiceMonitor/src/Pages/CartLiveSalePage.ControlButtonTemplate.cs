/*
 * Builds the data template for the page's control buttons. Each button's command, colors and text
 * bind once to a SurveillanceControlButton item. The button is hidden when its text is the
 * view-sale label, and disabled while the page model's PosUnit status is SaleFinished. Its style
 * is looked up first in the page's resources, then in the application's.
 */
using Mobile.Xamarin.Controls.PosPage;
using SelfServiceMonitor.Models;
using SelfServiceMonitor.PageModels;
using SelfServiceMonitor.Resources;
using SelfServiceMonitor.Scanning;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Format = SelfServiceMonitor.Resources.Format;

namespace SelfServiceMonitor.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CartLiveSalePage : PosContentPage
    {
        private DataTemplate CreateControlButtonTemplate()
        {
            return new DataTemplate(() =>
            {
                var button = new Button
                {
                    Style = FindStyle("PrimaryButton"),
                    Margin = new Thickness(5),
                    WidthRequest = 150,
                    HorizontalOptions = LayoutOptions.Center
                };

                // OneTime bindings read the item's values when the binding context is set and do
                // not follow later property changes.
                button.SetBinding(Button.CommandProperty, new Binding(nameof(SurveillanceControlButton.Command), BindingMode.OneTime));
                button.SetBinding(VisualElement.BackgroundColorProperty, new Binding(nameof(SurveillanceControlButton.BackgroundColor), BindingMode.OneTime));
                button.SetBinding(Button.TextColorProperty, new Binding(nameof(SurveillanceControlButton.TextColor), BindingMode.OneTime));
                button.SetBinding(Button.TextProperty, new Binding(nameof(SurveillanceControlButton.Text), BindingMode.OneTime));

                // Matching Text against AppResources.ViewSale hides that entry, so the template
                // does not show a view-sale button.
                var viewSaleTrigger = new DataTrigger(typeof(Button))
                {
                    Binding = new Binding(nameof(SurveillanceControlButton.Text)),
                    Value = AppResources.ViewSale
                };
                viewSaleTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
                button.Triggers.Add(viewSaleTrigger);

                // The button's own context is the item, so the binding climbs to the nearest
                // ancestor whose BindingContext is a CartLiveSalePageModel to read PosUnit.Status.
                var saleFinishedTrigger = new DataTrigger(typeof(Button))
                {
                    Binding = new Binding(
                        "PosUnit.Status",
                        source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(CartLiveSalePageModel))),
                    Value = "SaleFinished"
                };
                saleFinishedTrigger.Setters.Add(new Setter { Property = VisualElement.IsEnabledProperty, Value = false });
                button.Triggers.Add(saleFinishedTrigger);

                return button;
            });
        }

        private Style FindStyle(string key)
        {
            // A key found in page resources wins even if it is not a Style; the cast then yields
            // null and application resources are not consulted.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value as Style;

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                return appValue as Style;

            // Null leaves the button with its default appearance.
            return null;
        }
    }
}
