// Stand-in for the UI library's BottomSheetContentView: the view shown inside a bottom sheet, with
// header, body and footer slots, a message line, an error line, and whether a tap outside closes it.
using Xamarin.Forms;

namespace Mobile.Xamarin.Controls.BottomSheet
{
    [ContentProperty(nameof(Body))]
    public class BottomSheetContentView : ContentView
    {
        public static readonly BindableProperty HeaderProperty = SlotProperty(nameof(Header), v => v._header);
        public static readonly BindableProperty BodyProperty = SlotProperty(nameof(Body), v => v._body);
        public static readonly BindableProperty FooterProperty = SlotProperty(nameof(Footer), v => v._footer);
        public static readonly BindableProperty MessageTextProperty = LineProperty(nameof(MessageText), v => v._message);
        public static readonly BindableProperty ErrorTextProperty = LineProperty(nameof(ErrorText), v => v._error);
        public static readonly BindableProperty CanClickOutsideProperty =
            BindableProperty.Create(nameof(CanClickOutside), typeof(bool), typeof(BottomSheetContentView), true);

        private readonly ContentView _header = new ContentView();
        private readonly ContentView _body = new ContentView();
        private readonly ContentView _footer = new ContentView();
        private readonly Label _message = new Label { IsVisible = false };
        private readonly Label _error = new Label { IsVisible = false, TextColor = Color.FromHex("#B00020") };

        public BottomSheetContentView()
        {
            Content = new StackLayout { Spacing = 0, Children = { _header, _message, _error, _body, _footer } };
        }

        public View Header { get => (View)GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public View Body { get => (View)GetValue(BodyProperty); set => SetValue(BodyProperty, value); }
        public View Footer { get => (View)GetValue(FooterProperty); set => SetValue(FooterProperty, value); }
        public string MessageText { get => (string)GetValue(MessageTextProperty); set => SetValue(MessageTextProperty, value); }
        public string ErrorText { get => (string)GetValue(ErrorTextProperty); set => SetValue(ErrorTextProperty, value); }

        /// <summary>True (the default) lets a tap outside the sheet, or back, close it.</summary>
        public bool CanClickOutside { get => (bool)GetValue(CanClickOutsideProperty); set => SetValue(CanClickOutsideProperty, value); }

        private static BindableProperty SlotProperty(string name, System.Func<BottomSheetContentView, ContentView> slot)
            => BindableProperty.Create(name, typeof(View), typeof(BottomSheetContentView), null,
                propertyChanged: (b, o, n) => slot((BottomSheetContentView)b).Content = (View)n);

        /// <summary>The line shows only while its text is not empty.</summary>
        private static BindableProperty LineProperty(string name, System.Func<BottomSheetContentView, Label> line)
            => BindableProperty.Create(name, typeof(string), typeof(BottomSheetContentView), null,
                propertyChanged: (b, o, n) =>
                {
                    var label = line((BottomSheetContentView)b);
                    label.Text = (string)n;
                    label.IsVisible = !string.IsNullOrEmpty((string)n);
                });
    }
}
