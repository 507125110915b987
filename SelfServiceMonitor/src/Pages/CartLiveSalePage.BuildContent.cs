/*
 * Builds the live-sale cart page's view tree in code rather than XAML. Each control binds to a
 * path on the page's BindingContext, mostly under `PosUnit`, so the values appear once a context
 * is set. Controls are stacked vertically in the order they are added.
 */
using SelfServiceMonitor.Models;
using SelfServiceMonitor.PageModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SelfServiceMonitor.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CartLiveSalePage : Mobile.Xamarin.Controls.PosPage.PosContentPage
    {
        /// <summary>
        /// Each call creates new controls and replaces `Content`, so any earlier view tree and its
        /// bindings are dropped.
        /// </summary>
        private void BuildContent()
        {
            // This binding targets the page itself, not a child control, so the header buttons
            // follow the page model's `CustomHeaderButtons`.
            this.SetBinding(CustomHeaderButtonsProperty, nameof(CartLiveSalePageModel.CustomHeaderButtons));

            var posNameLabel = new Label();
            posNameLabel.SetBinding(Label.TextProperty, "PosUnit.PosName");

            var memberIcon = new Image();
            memberIcon.SetBinding(Image.SourceProperty, nameof(CartLiveSalePageModel.MemberIcon));

            var memberNumberLabel = new Label();
            memberNumberLabel.SetBinding(Label.TextProperty, "PosUnit.MemberNumber");

            var memberLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { memberIcon, memberNumberLabel }
            };
            // The icon and the number share one container, so a single `IsMember` value shows or
            // hides both together.
            memberLayout.SetBinding(VisualElement.IsVisibleProperty, "PosUnit.IsMember");

            var saleTotalLabel = new Label();
            saleTotalLabel.SetBinding(Label.TextProperty, "PosUnit.SaleTotal");

            var numberOfItemsLabel = new Label();
            numberOfItemsLabel.SetBinding(Label.TextProperty, "PosUnit.NumberOfItems");

            var receiptItemsView = new CollectionView();
            receiptItemsView.SetBinding(ItemsView.ItemsSourceProperty, "PosUnit.CurrentReceipt.Items");

            var surveillanceControlsLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            // The layout generates its child views from the `SurveillanceControls` collection.
            surveillanceControlsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "PosUnit.SurveillanceControls");

            // The order in `Children` is the top-to-bottom display order.
            Content = new StackLayout
            {
                Children =
                {
                    posNameLabel,
                    memberLayout,
                    saleTotalLabel,
                    numberOfItemsLabel,
                    receiptItemsView,
                    surveillanceControlsLayout
                }
            };
        }
    }
}
