/*
 * Exposes a bindable list of cart items and builds, in code, the data template for each cart row.
 * Each row is a grid holding a swipe view around a quantity column and a text-and-total line, with
 * a separator below it. Styles, converters and sizes are looked up in this view's resources first
 * and then in the application's. Labels switch to a negative color through a shared trigger
 * factory when the bound item is a return.
 */
namespace SelfServiceMonitor.Views;

using System.Collections.Generic;
using Microsoft.IdentityModel.Tokens;
using Mobile.Xamarin.Infrastructure.AppColors;
using SelfServiceMonitor.Models;
using SelfServiceMonitor.Models.PosApi;
using SelfServiceMonitor.Resources;
using SelfServiceMonitor.Services;
using Services;
using Xamarin.Forms;

public partial class CartLiveSaleView : ContentView
{
    /// <summary>
    /// The default is null, so anything reading Items must handle the case where no list has been
    /// set yet.
    /// </summary>
    public static readonly BindableProperty ItemsProperty = BindableProperty.Create(
        nameof(Items),
        typeof(List<Item>),
        typeof(CartLiveSaleView),
        defaultValue: null);

    public List<Item> Items
    {
        get => (List<Item>)GetValue(ItemsProperty);
        set => SetValue(ItemsProperty, value);
    }

    private DataTemplate CreateCartItemTemplate()
    {
        // The factory runs each time a row is created, so every item gets its own control tree and
        // its own trigger instances.
        return new DataTemplate(() =>
        {
            IAppColors appColors = AppColors.Instance;

            var mainLayout = new Grid
            {
                RowSpacing = 0,
                Style = (Style)FindStaticResource("ItemSelected"),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = (GridLength)FindStaticResource("CollectionViewSeparatorHeight") },
                },
            };
            // OneTime reads PageBackground once when the binding is applied, so later palette
            // changes do not repaint rows that already exist.
            mainLayout.SetBinding(BackgroundColorProperty, new Binding("PageBackground", BindingMode.OneTime, source: appColors));

            var rowLayout = new Grid
            {
                Padding = new Thickness(0, 12, 20, 12),
                RowSpacing = 0,
                Style = (Style)FindStaticResource("Row"),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(60) },
                    new ColumnDefinition { Width = GridLength.Star },
                },
            };
            // This uses the default OneWay mode, so the padded row keeps following whatever
            // background mainLayout ends up with, including one set by its ItemSelected style.
            rowLayout.SetBinding(BackgroundColorProperty, new Binding("BackgroundColor", source: mainLayout));

            var quantityLabel = new Label
            {
                HorizontalTextAlignment = TextAlignment.End,
                Style = (Style)FindStaticResource("LabelPrimary"),
            };
            Grid.SetRow(quantityLabel, 0);
            Grid.SetColumn(quantityLabel, 0);
            // The path "." passes the whole item to QuantityConverter with the string parameter
            // "False". The text it produces depends entirely on that converter.
            quantityLabel.SetBinding(
                Label.TextProperty,
                new Binding(".", BindingMode.OneTime, (IValueConverter)FindStaticResource("QuantityConverter"), "False"));
            quantityLabel.SetBinding(Label.TextColorProperty, new Binding("TextMediumLight", BindingMode.OneTime, source: appColors));
            // A new trigger is built for each label instead of one being shared, so each label
            // applies the return color to itself.
            quantityLabel.Triggers.Add(CreateReturnTrigger(appColors));
            rowLayout.Children.Add(quantityLabel);

            var detailLayout = new Grid();
            Grid.SetRow(detailLayout, 0);
            Grid.SetColumn(detailLayout, 1);

            // The text takes the remaining width and the total uses the last auto column. Nothing
            // is placed in the middle auto column, so it takes no width.
            var textLayout = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                },
            };

            var itemTextLabel = new Label
            {
                AutomationId = "ItemText",
                Style = (Style)FindStaticResource("LabelPrimary"),
            };
            Grid.SetColumn(itemTextLabel, 0);
            itemTextLabel.SetBinding(Label.TextProperty, new Binding("Text", BindingMode.OneTime));
            itemTextLabel.Triggers.Add(CreateReturnTrigger(appColors));
            textLayout.Children.Add(itemTextLabel);

            var totalLabel = new Label
            {
                Style = (Style)FindStaticResource("LabelPrice"),
            };
            Grid.SetColumn(totalLabel, 2);
            // N2 gives two decimals and group separators for the current culture. For example,
            // 1234.5 shows as "1,234.50" under en-US.
            totalLabel.SetBinding(Label.TextProperty, new Binding("Total", BindingMode.OneTime, stringFormat: "{0:N2}"));
            totalLabel.Triggers.Add(CreateReturnTrigger(appColors));
            textLayout.Children.Add(totalLabel);

            detailLayout.Children.Add(textLayout);
            rowLayout.Children.Add(detailLayout);

            // No swipe items are added here, so the SwipeView only wraps the row content.
            var listSwipeView = new SwipeView
            {
                BackgroundColor = Color.Transparent,
                Content = rowLayout,
            };
            Grid.SetRow(listSwipeView, 0);
            mainLayout.Children.Add(listSwipeView);

            var separator = new BoxView
            {
                Style = (Style)FindStaticResource("SeparatorSecondary"),
            };
            Grid.SetRow(separator, 1);
            mainLayout.Children.Add(separator);

            return mainLayout;
        });
    }

    /// <summary>
    /// While the item's IsReturn matches "True", the setter binds TextColor to the palette's
    /// Negative color. Once it stops matching, the label goes back to its own color binding or its
    /// style color.
    /// </summary>
    private static DataTrigger CreateReturnTrigger(IAppColors appColors)
    {
        var trigger = new DataTrigger(typeof(Label))
        {
            Binding = new Binding("IsReturn", BindingMode.OneTime),
            Value = "True",
        };
        trigger.Setters.Add(new Setter
        {
            Property = Label.TextColorProperty,
            Value = new Binding("Negative", BindingMode.OneTime, source: appColors),
        });
        return trigger;
    }

    /// <summary>
    /// A key missing from this view's dictionary falls through to the application dictionary. If
    /// the key is in neither, that indexer throws instead of returning null.
    /// </summary>
    private object FindStaticResource(string key)
    {
        if (Resources != null && Resources.TryGetValue(key, out var value))
        {
            return value;
        }

        return Application.Current.Resources[key];
    }
}
