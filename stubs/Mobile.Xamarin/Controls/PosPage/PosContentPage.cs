// Stand-in for the UI library's PosContentPage: the app page template with a header (menu or primary
// button by page type, title, header content, header buttons, initials), a toast area, the main
// content, a footer, and bottom sheets (it is a BottomSheetContentPage).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mobile.Xamarin.Controls.BottomSheet;
using Mobile.Xamarin.Controls.PosPage.Toast;
using Mobile.Xamarin.Infrastructure.AppColors;
using Mobile.Xamarin.Models;
using Xamarin.Forms;

namespace Mobile.Xamarin.Controls.PosPage
{
    /// <summary>Login: title only; Main: menu button and initials; Secondary: a primary (close) button.</summary>
    public enum PosPageType
    {
        Login,
        Main,
        Secondary
    }

    public class PosContentPage : BottomSheetContentPage, IToastHandler
    {
        public static readonly BindableProperty HeaderButtonsProperty =
            BindableProperty.Create(nameof(HeaderButtons), typeof(IEnumerable<ButtonModel>), typeof(PosContentPage));
        public static readonly BindableProperty CustomHeaderButtonsProperty = HeaderButtonsProperty;
        public static readonly BindableProperty InitialsProperty =
            BindableProperty.Create(nameof(Initials), typeof(string), typeof(PosContentPage), null, propertyChanged: Relayout);
        public static readonly BindableProperty PageTypeProperty =
            BindableProperty.Create(nameof(PageType), typeof(PosPageType), typeof(PosContentPage), PosPageType.Secondary, propertyChanged: Relayout);
        public static readonly BindableProperty PrimaryButtonActionHandlerProperty =
            BindableProperty.Create(nameof(PrimaryButtonActionHandler), typeof(Func<Task<bool>>), typeof(PosContentPage));
        public static readonly BindableProperty TitleTextProperty =
            BindableProperty.Create(nameof(TitleText), typeof(string), typeof(PosContentPage), "Menu", propertyChanged: Relayout);
        public static readonly BindableProperty HeaderContentProperty =
            BindableProperty.Create(nameof(HeaderContent), typeof(View), typeof(PosContentPage), null, propertyChanged: Relayout);
        public static readonly BindableProperty FooterContentProperty =
            BindableProperty.Create(nameof(FooterContent), typeof(View), typeof(PosContentPage), null, propertyChanged: Relayout);
        public static readonly BindableProperty ToastProperty =
            BindableProperty.Create(nameof(Toast), typeof(IToast), typeof(PosContentPage), null, propertyChanged: Relayout);

        private readonly Button _menuButton = new Button { AutomationId = "MenuButton" };
        private readonly Button _primaryButton = new Button { Text = "Close", AutomationId = "PrimaryButton" };
        private readonly Label _title = new Label { FontSize = 16, VerticalTextAlignment = TextAlignment.Center };
        private readonly ContentView _headerContent = new ContentView();
        private readonly StackLayout _headerButtons = new StackLayout { Orientation = StackOrientation.Horizontal };
        private readonly Label _initials = new Label { AutomationId = "Initials", VerticalTextAlignment = TextAlignment.Center };
        private readonly Label _toastText = new Label();
        private readonly ContentView _toast = new ContentView { AutomationId = "Toast", Padding = 10 };
        private readonly ContentView _main = new ContentView { VerticalOptions = LayoutOptions.FillAndExpand };
        private readonly ContentView _footer = new ContentView();
        private readonly View _layout;

        public PosContentPage()
        {
            _menuButton.Clicked += (s, e) => ShowMenu();
            _primaryButton.Clicked += async (s, e) => await RunPrimaryAction();
            _title.SetBinding(Label.TextProperty, new Binding(nameof(Title), source: this));
            _headerButtons.SetBinding(BindableLayout.ItemsSourceProperty, new Binding(nameof(HeaderButtons), source: this));
            BindableLayout.SetItemTemplate(_headerButtons, new DataTemplate(() =>
            {
                var button = new Button();
                button.SetBinding(Button.TextProperty, nameof(ButtonModel.Text));
                button.SetBinding(Button.CommandProperty, nameof(ButtonModel.Command));
                button.SetBinding(Button.ImageSourceProperty, nameof(ButtonModel.ImageSource));
                return button;
            }));
            _toast.Content = _toastText;
            _toast.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => HideToast()) });

            var header = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10, 5),
                Children = { _menuButton, _primaryButton, _title, _headerContent, _headerButtons, _initials }
            };
            _title.HorizontalOptions = LayoutOptions.StartAndExpand;
            var colors = AppColors.Instance;
            if (colors != null)
            {
                header.BackgroundColor = colors.HeaderBackground;
                _title.TextColor = colors.HeaderText;
                _toast.BackgroundColor = colors.Info;
                _toastText.TextColor = colors.PageBackground;
                _footer.BackgroundColor = colors.FooterBackground;
            }

            _layout = new StackLayout { Spacing = 0, Children = { header, _toast, _main, _footer } };
            Relayout(this, null, null);
            UpdatePageContent();
        }

        public IEnumerable<ButtonModel> HeaderButtons { get => (IEnumerable<ButtonModel>)GetValue(HeaderButtonsProperty); set => SetValue(HeaderButtonsProperty, value); }
        public string Initials { get => (string)GetValue(InitialsProperty); set => SetValue(InitialsProperty, value); }
        public PosPageType PageType { get => (PosPageType)GetValue(PageTypeProperty); set => SetValue(PageTypeProperty, value); }

        /// <summary>Runs for the primary button of a Secondary page; without it the button closes the page.</summary>
        public Func<Task<bool>> PrimaryButtonActionHandler { get => (Func<Task<bool>>)GetValue(PrimaryButtonActionHandlerProperty); set => SetValue(PrimaryButtonActionHandlerProperty, value); }

        /// <summary>Text of the menu button of a Main page.</summary>
        public string TitleText { get => (string)GetValue(TitleTextProperty); set => SetValue(TitleTextProperty, value); }
        public View HeaderContent { get => (View)GetValue(HeaderContentProperty); set => SetValue(HeaderContentProperty, value); }
        public View FooterContent { get => (View)GetValue(FooterContentProperty); set => SetValue(FooterContentProperty, value); }

        /// <summary>The toast on screen, or null.</summary>
        public IToast Toast { get => (IToast)GetValue(ToastProperty); private set => SetValue(ToastProperty, value); }

        public Task ShowToast(IToast toast)
        {
            Toast = toast;
            return Task.CompletedTask;
        }

        public Task HideToast()
        {
            Toast = null;
            return Task.CompletedTask;
        }

        protected override View CreatePageContent(View mainContent)
        {
            _main.Content = mainContent;
            return _layout;
        }

        /// <summary>While shown, this page displays the app's toasts.</summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            ToastNotificationService.Handler = this;
        }

        protected override void OnDisappearing()
        {
            if (ToastNotificationService.Handler == this)
                ToastNotificationService.Handler = null;
            base.OnDisappearing();
        }

        private static void Relayout(BindableObject bindable, object oldValue, object newValue)
        {
            var page = (PosContentPage)bindable;
            if (page._layout == null)
                return;
            page._menuButton.Text = page.TitleText;
            page._menuButton.IsVisible = page.PageType == PosPageType.Main;
            page._primaryButton.IsVisible = page.PageType == PosPageType.Secondary;
            page._initials.Text = page.Initials;
            page._initials.IsVisible = page.PageType != PosPageType.Secondary && !string.IsNullOrEmpty(page.Initials);
            page._headerContent.Content = page.HeaderContent;
            page._footer.Content = page.FooterContent;
            page._footer.IsVisible = page.FooterContent != null;
            page._toastText.Text = page.Toast?.Text;
            page._toast.IsVisible = page.Toast != null;
        }

        /// <summary>Opens the side menu of the flyout this page is shown in.</summary>
        private void ShowMenu()
        {
            for (Element element = Parent; element != null; element = element.Parent)
            {
                if (element is FlyoutPage flyout)
                {
                    flyout.IsPresented = true;
                    return;
                }
            }
        }

        private async Task RunPrimaryAction()
        {
            if (PrimaryButtonActionHandler != null)
                await PrimaryButtonActionHandler();
            else if (Navigation.ModalStack.Contains(this))
                await Navigation.PopModalAsync();
            else
                await Navigation.PopAsync();
        }
    }
}
