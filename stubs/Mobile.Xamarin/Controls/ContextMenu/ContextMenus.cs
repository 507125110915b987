// Stand-in for the UI library's context menus (plain and grouped): the menu models and the services
// that show a menu as a popup page listing its items; tapping an item closes the menu and reports
// the item's Id to the menu's (or group's) callback.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

namespace Mobile.Xamarin.Controls.ContextMenu
{
    public class ContextMenuItem
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public ImageSource ImageSource { get; set; }
        public bool IsSelected { get; set; }
    }

    /// <summary>A menu placed at X/Y, WidthRequest wide, with rows ItemHeight high.</summary>
    public class ContextMenuModel
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double ItemHeight { get; set; }
        public double WidthRequest { get; set; }
        public Action<string> OnItemSelected { get; set; }
        public ObservableRangeCollection<ContextMenuItem> Items { get; } = new ObservableRangeCollection<ContextMenuItem>();
    }

    public static class ContextMenuService
    {
        public static Task ShowContextMenu(ContextMenuModel model)
        {
            var popup = new ContextMenuPopup(model.X, model.Y, model.WidthRequest, -1);
            foreach (var item in model.Items)
                popup.AddItem(item.Id, item.Text, item.ImageSource, item.IsSelected, true, model.ItemHeight, model.OnItemSelected);
            return PopupNavigation.Instance.PushAsync(popup);
        }
    }

    /// <summary>The popup page of a context menu: one button per item, the selected one marked with a check.</summary>
    internal sealed class ContextMenuPopup : PopupPage
    {
        private readonly StackLayout _items = new StackLayout { Spacing = 0 };

        public ContextMenuPopup(double x, double y, double width, double maxHeight)
        {
            BackgroundColor = Color.Transparent;
            var scroll = new ScrollView
            {
                Content = _items,
                WidthRequest = width > 0 ? width : -1,
                HeightRequest = maxHeight > 0 ? maxHeight : -1,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                TranslationX = x,
                TranslationY = y
            };
            Content = scroll;
        }

        public void AddGroupHeader(string name)
            => _items.Children.Add(new Label { Text = name, FontAttributes = FontAttributes.Bold, Padding = new Thickness(10, 5) });

        public void AddItem(string id, string text, ImageSource image, bool selected, bool enabled, double height, Action<string> onSelected)
        {
            var button = new Button
            {
                Text = text,
                ImageSource = image,
                IsEnabled = enabled,
                HeightRequest = height > 0 ? height : -1,
                AutomationId = id
            };
            button.Clicked += async (s, e) =>
            {
                if (PopupNavigation.Instance.PopupStack.LastOrDefault() == this)
                    await PopupNavigation.Instance.PopAsync();
                onSelected?.Invoke(id);
            };
            var mark = new Label { Text = selected ? "✓" : "", WidthRequest = 20, VerticalTextAlignment = TextAlignment.Center };
            _items.Children.Add(new StackLayout { Orientation = StackOrientation.Horizontal, Children = { mark, button } });
        }
    }
}

namespace Mobile.Xamarin.Controls.GroupedContextMenu
{
    using Mobile.Xamarin.Controls.ContextMenu;

    /// <summary>Visible here for callers that list groups without importing the toolkit's namespace.</summary>
    public class ObservableRangeCollection<T> : global::Xamarin.CommunityToolkit.ObjectModel.ObservableRangeCollection<T>
    {
    }

    public class GroupedContextMenuItem
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public bool IsSelected { get; set; }
        public bool IsEnabled { get; set; } = true;
    }

    /// <summary>A named group of items with its own selection callback.</summary>
    public class GroupedContextMenuGroup : List<GroupedContextMenuItem>
    {
        public GroupedContextMenuGroup(List<GroupedContextMenuItem> items, string groupName, Action<string> onItemSelected)
            : base(items)
        {
            GroupName = groupName;
            OnItemSelected = onItemSelected;
        }

        public string GroupName { get; }
        public Action<string> OnItemSelected { get; }
    }

    /// <summary>A grouped menu placed at X/Y, at most MaxHeight high.</summary>
    public class GroupedContextMenuModel
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double ItemHeight { get; set; }
        public double WidthRequest { get; set; }
        public double MaxHeight { get; set; }
        public global::Xamarin.CommunityToolkit.ObjectModel.ObservableRangeCollection<GroupedContextMenuGroup> Items { get; }
            = new global::Xamarin.CommunityToolkit.ObjectModel.ObservableRangeCollection<GroupedContextMenuGroup>();
    }

    public static class GroupedContextMenuService
    {
        public static Task ShowContextMenu(GroupedContextMenuModel model)
        {
            var popup = new ContextMenuPopup(model.X, model.Y, model.WidthRequest, model.MaxHeight);
            foreach (var group in model.Items)
            {
                popup.AddGroupHeader(group.GroupName);
                foreach (var item in group)
                    popup.AddItem(item.Id, item.Text, null, item.IsSelected, item.IsEnabled, model.ItemHeight, group.OnItemSelected);
            }
            return PopupNavigation.Instance.PushAsync(popup);
        }
    }
}
