// Stand-in for the UI library's colour palette: IAppColors (implemented by the app's themes) and
// the AppColors holder whose Instance the styles and bindings read.
using Xamarin.Forms;

namespace Mobile.Xamarin.Infrastructure.AppColors
{
    public interface IAppColors
    {
        Color Primary { get; }
        Color Secondary { get; }
        Color Selected { get; }
        Color Positive { get; }
        Color Negative { get; }
        Color Warning { get; }
        Color Info { get; }
        Color Text { get; }
        Color TextLight { get; }
        Color TextMediumLight { get; }
        Color TextDark { get; }
        Color Icon { get; }
        Color IconRed { get; }
        Color Check { get; }
        Color InputInactive { get; }
        Color InputActive { get; }
        Color InputError { get; }
        Color InputValid { get; }
        Color InputBackground { get; }
        Color Overlay { get; }
        Color PageBackground { get; }
        Color PageBackgroundSecondary { get; }
        Color HeaderBackground { get; }
        Color HeaderText { get; }
        Color FooterBackground { get; }
        Color Separator { get; }
        Color SeparatorSecondary { get; }
        Color PrimaryButtonBackground { get; }
        Color PrimaryButtonText { get; }
        Color SecondaryButtonBackground { get; }
        Color SecondaryButtonText { get; }
        Color BottomSheetBackground { get; }
        Color InputInfoRetrieved { get; }
    }

    /// <summary>
    /// The palette in use. The app sets its theme here (for example its DefaultAppTheme) before any
    /// page or style reads it.
    /// </summary>
    public static class AppColors
    {
        public static IAppColors Instance { get; set; }
    }
}
