// Stand-in for the UI library's BottomSheetContentPage and BottomSheetService: a page with a main
// content slot that hosts a stack of bottom sheets as overlays in its own visual tree.
using System.Collections.Generic;
using System.Linq;
using Mobile.Xamarin.FreshMvvm.CoreMethods.BottomSheets;
using Mobile.Xamarin.Infrastructure;
using Mobile.Xamarin.Infrastructure.AppColors;
using Xamarin.Forms;

namespace Mobile.Xamarin.Controls.BottomSheet
{
    [ContentProperty(nameof(MainContent))]
    public class BottomSheetContentPage : ContentPage, IBottomSheetNavigation
    {
        public static readonly BindableProperty MainContentProperty =
            BindableProperty.Create(nameof(MainContent), typeof(View), typeof(BottomSheetContentPage), null,
                propertyChanged: (b, o, n) => ((BottomSheetContentPage)b).UpdatePageContent());

        private sealed class Sheet
        {
            public View View;
            public BottomSheetBasePageModel PageModel;
            public View Overlay;
        }

        private readonly Grid _root = new Grid { RowSpacing = 0, ColumnSpacing = 0 };
        private readonly ContentView _body = new ContentView();
        private readonly List<Sheet> _sheets = new List<Sheet>();

        public BottomSheetContentPage()
        {
            _root.Children.Add(_body);
            Content = _root;
        }

        public View MainContent { get => (View)GetValue(MainContentProperty); set => SetValue(MainContentProperty, value); }

        /// <summary>The open sheets' views, top-most last.</summary>
        public IReadOnlyList<View> OpenBottomSheets => _sheets.Select(s => s.View).ToList();

        public IBottomSheetNavigation BottomSheetNavigation => this;

        IReadOnlyList<BottomSheetBasePageModel> IBottomSheetNavigation.Stack => _sheets.Select(s => s.PageModel).ToList();

        /// <summary>The page's own layout around the main content; derived pages add their chrome here.</summary>
        protected virtual View CreatePageContent(View mainContent) => mainContent;

        protected void UpdatePageContent() => _body.Content = CreatePageContent(MainContent);

        /// <summary>Shows the view over the page, above any sheet already open, on a dimmed background.</summary>
        internal void PushBottomSheet(View view, BottomSheetBasePageModel pageModel)
        {
            var sheet = new Sheet { View = view, PageModel = pageModel };
            var background = new BoxView { Color = Color.Black, Opacity = 0.4 };
            background.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => CloseByUser(sheet)) });
            var frame = new ContentView
            {
                Content = view,
                VerticalOptions = LayoutOptions.End,
                BackgroundColor = AppColors.Instance?.BottomSheetBackground ?? Color.White
            };
            sheet.Overlay = new Grid { Children = { background, frame } };
            _sheets.Add(sheet);
            _root.Children.Add(sheet.Overlay);
        }

        /// <summary>Removes the sheet of the page model; returns false when it is not open here.</summary>
        internal bool RemoveBottomSheet(BottomSheetBasePageModel pageModel)
        {
            var sheet = _sheets.LastOrDefault(s => s.PageModel == pageModel);
            if (sheet == null)
                return false;
            _sheets.Remove(sheet);
            _root.Children.Remove(sheet.Overlay);
            return true;
        }

        /// <summary>Back closes the top sheet first (if it allows closing from outside) and is then consumed.</summary>
        protected override bool OnBackButtonPressed()
        {
            if (_sheets.Count == 0)
                return base.OnBackButtonPressed();
            CloseByUser(_sheets[_sheets.Count - 1]);
            return true;
        }

        private void CloseByUser(Sheet sheet)
        {
            var top = _sheets.LastOrDefault();
            // Either the view or its page model can forbid closing from outside.
            if (top == sheet && (sheet.View as BottomSheetContentView)?.CanClickOutside != false && sheet.PageModel.CanClickOutside)
                RemoveBottomSheet(sheet.PageModel);
        }
    }

    public static class BottomSheetService
    {
        /// <summary>The page on top of the app's navigation when it can host bottom sheets, else null.</summary>
        public static Page CurrentBottomSheetPage
            => Application.Current?.MainPage?.GetHandlerOnTop<Page>() as BottomSheetContentPage;
    }
}
