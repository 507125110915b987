/*
 * Supplies the app's default colour set for IAppColors, with the same members as DarkAppTheme in a
 * different order. Every property returns a new Color parsed from a fixed hex code or a named
 * colour on each read. Here Primary and PrimaryButtonBackground differ. Positive, InputValid and
 * PrimaryButtonBackground share one code, and the page, bottom sheet, header and footer
 * backgrounds share another, each written out separately.
 */
using Mobile.Xamarin.Infrastructure.AppColors;
using Xamarin.Forms;

// ReSharper disable once CheckNamespace
namespace SelfServiceMonitor.Infrastructure.AppColors
{
    public class DefaultAppTheme : IAppColors
    {
        public Color Primary => Color.FromHex("#666666");
        public Color Secondary => Color.FromHex("#E0E0E0");
        public Color Selected => Color.FromHex("#F4F4F4");
        public Color Positive => Color.FromHex("#558D69");
        public Color Negative => Color.FromHex("#AA2A2A");
        public Color Warning => Color.FromHex("#A77D10");
        public Color Info => Color.FromHex("#646464");
        public Color Check => Color.FromHex("#6D8E37");
        public Color Text => Color.Black;
        public Color TextLight => Color.FromHex("#808080");
        public Color TextMediumLight => Color.FromHex("#404040");
        public Color TextDark => Color.FromHex("#1A1A1A");
        public Color Icon => Color.FromHex("#666666");
        public Color IconRed => Color.FromHex("#AA2A2A");
        public Color InputInactive => Color.FromHex("#C3C3C3");
        public Color InputActive => Color.FromHex("#5C5C5C");
        public Color InputError => Color.FromHex("#B00020");
        public Color InputValid => Color.FromHex("#558D69");
        public Color Overlay => Color.Black;
        public Color InputBackground => Color.FromHex("#F2F2F2");
        public Color PageBackground => Color.FromHex("#FFFFFF");
        public Color PageBackgroundSecondary => Color.FromHex("#F5F5F5");
        public Color BottomSheetBackground => Color.FromHex("#FFFFFF");
        public Color HeaderBackground => Color.FromHex("#FFFFFF");
        public Color HeaderText => Color.Black;
        public Color FooterBackground => Color.FromHex("#FFFFFF");
        public Color Separator => Color.FromHex("#C0C0C0");
        public Color SeparatorSecondary => Color.FromHex("#BABABA");
        public Color PrimaryButtonBackground => Color.FromHex("#558D69");
        public Color PrimaryButtonText => Color.White;
        /// <summary>
        /// Same code as Secondary; buttons on it use black text, where the dark theme uses white.
        /// </summary>
        public Color SecondaryButtonBackground => Color.FromHex("#E0E0E0");
        public Color SecondaryButtonText => Color.Black;
        /// <summary>
        /// Follows PageBackground, so retrieved input blends with the page even when the page
        /// colour changes.
        /// </summary>
        public Color InputInfoRetrieved => PageBackground;
    }
}
