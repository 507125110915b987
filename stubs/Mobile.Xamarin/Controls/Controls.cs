// Stand-in for the UI library's small controls: NoUnderlineEntry (an Entry drawn without the
// platform underline), EntryFocusBehaviorType, and OverlayView (a tinted overlay over a camera view).
using Xamarin.Forms;

namespace Mobile.Xamarin.Controls
{
    public enum EntryFocusBehaviorType
    {
        None,
        Item
    }

    public class NoUnderlineEntry : Entry
    {
        public static readonly BindableProperty EntryFocusBehaviorTypeProperty =
            BindableProperty.Create(nameof(EntryFocusBehaviorType), typeof(EntryFocusBehaviorType), typeof(NoUnderlineEntry), EntryFocusBehaviorType.None);

        public EntryFocusBehaviorType EntryFocusBehaviorType
        {
            get => (EntryFocusBehaviorType)GetValue(EntryFocusBehaviorTypeProperty);
            set => SetValue(EntryFocusBehaviorTypeProperty, value);
        }
    }

    public enum OverlayShape
    {
        Square,
        Circle
    }

    /// <summary>Covers its area with OverlayBackgroundColor at OverlayOpacity.</summary>
    public class OverlayView : ContentView
    {
        public static readonly BindableProperty OverlayBackgroundColorProperty =
            BindableProperty.Create(nameof(OverlayBackgroundColor), typeof(Color), typeof(OverlayView), Color.Black,
                propertyChanged: (b, o, n) => ((OverlayView)b)._overlay.Color = (Color)n);
        public static readonly BindableProperty OverlayOpacityProperty =
            BindableProperty.Create(nameof(OverlayOpacity), typeof(double), typeof(OverlayView), 0.5,
                propertyChanged: (b, o, n) => ((OverlayView)b)._overlay.Opacity = (double)n);
        public static readonly BindableProperty ShapeProperty =
            BindableProperty.Create(nameof(Shape), typeof(OverlayShape), typeof(OverlayView), OverlayShape.Square);

        private readonly BoxView _overlay = new BoxView { Color = Color.Black, Opacity = 0.5, InputTransparent = true };

        public OverlayView()
        {
            InputTransparent = true;
            Content = _overlay;
        }

        public Color OverlayBackgroundColor { get => (Color)GetValue(OverlayBackgroundColorProperty); set => SetValue(OverlayBackgroundColorProperty, value); }
        public double OverlayOpacity { get => (double)GetValue(OverlayOpacityProperty); set => SetValue(OverlayOpacityProperty, value); }

        /// <summary>Shape of the cut-out the scanner looks through.</summary>
        public OverlayShape Shape { get => (OverlayShape)GetValue(ShapeProperty); set => SetValue(ShapeProperty, value); }
    }
}
