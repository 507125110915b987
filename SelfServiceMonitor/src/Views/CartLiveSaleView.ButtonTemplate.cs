/*
 * Builds in code the button for a data template, binding its command and text to the item and
 * disabling it while the ancestor page model's PosUnit.Status equals "SaleFinished". FindStyle
 * resolves its style by key.
 */
using Mobile.Xamarin.Models;
using SelfServiceMonitor.PageModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelfServiceMonitor.Views
{
    [XamlFilePath("Views/CartLiveSaleView.xaml")]
    public partial class CartLiveSaleView : ContentView
    {
        private object LoadDataTemplate()
        {
            var button = new Button();
            button.SetBinding(Button.CommandProperty, new Binding(nameof(ButtonModel.Command)));
            button.Style = FindStyle("SecondaryButton");
            button.Margin = new Thickness(5);
            button.WidthRequest = 150;
            button.SetBinding(Button.TextProperty, new Binding(nameof(ButtonModel.Text)));
            // FindAncestorBindingContext reads the status from the nearest ancestor whose binding
            // context is a CartLiveSalePageModel, not from the button's item. The button
            // re-enables when the status changes again.
            button.Triggers.Add(new DataTrigger(typeof(Button))
            {
                Binding = new Binding("PosUnit.Status",
                    source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(CartLiveSalePageModel))),
                Value = "SaleFinished",
                Setters =
                {
                    new Setter
                    {
                        Property = VisualElement.IsEnabledProperty,
                        Value = false
                    }
                }
            });
            return button;
        }

        private Style FindStyle(string key)
        {
            // View resources win over application ones. A key holding a non-Style value yields
            // null with no fallback.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value as Style;

            var appResources = Application.Current?.Resources;
            if (appResources != null && appResources.TryGetValue(key, out value))
                return value as Style;

            // Null leaves the button unstyled.
            return null;
        }
    }
}
