/*
 * Supplies the dark colour set for the app's IAppColors contract; each property builds a fresh
 * Color from a fixed hex code or a named colour on every read. Several roles share one code:
 * Primary, Positive, InputValid and PrimaryButtonBackground; Negative and IconRed; TextLight and
 * InputActive; Icon and TextMediumLight; Secondary and SecondaryButtonBackground; and the header,
 * footer and bottom sheet backgrounds. They are separate literals, though, so changing one leaves
 * the others as they are.
 */
using Mobile.Xamarin.Infrastructure.AppColors;
using Xamarin.Forms;

// ReSharper disable once CheckNamespace
namespace SelfServiceMonitor.Infrastructure.AppColors
{
    public class DarkAppTheme : IAppColors
    {
        public Color Primary => Color.FromHex("#558D69");
        public Color Secondary => Color.FromHex("#5C5D61");
        public Color Selected => Color.FromHex("#201F1D");
        public Color Positive => Color.FromHex("#558D69");
        public Color Negative => Color.FromHex("#AA2A2A");
        public Color Warning => Color.FromHex("#A77D10");
        public Color Info => Color.FromHex("#646464");
        public Color Text => Color.White;
        public Color TextLight => Color.FromHex("#666666");
        public Color TextMediumLight => Color.FromHex("#999999");
        public Color TextDark => Color.FromHex("#BBBBBB");
        public Color Icon => Color.FromHex("#999999");
        public Color IconRed => Color.FromHex("#AA2A2A");
        public Color Check => Color.FromHex("#6D8E37");
        public Color InputInactive => Color.FromHex("#434343");
        public Color InputActive => Color.FromHex("#666666");
        public Color InputError => Color.FromHex("#B00020");
        public Color InputValid => Color.FromHex("#558D69");
        public Color InputBackground => Color.FromHex("#222222");
        public Color Overlay => Color.Black;
        public Color PageBackground => Color.FromHex("#1A1A1A");
        /// <summary>
        /// Same code as PageBackground, so pages using either background look alike in this theme.
        /// </summary>
        public Color PageBackgroundSecondary => Color.FromHex("#1A1A1A");
        public Color HeaderBackground => Color.FromHex("#252525");
        public Color HeaderText => Color.FromHex("#FFFFFF");
        public Color FooterBackground => Color.FromHex("#252525");
        public Color Separator => Color.Black;
        public Color SeparatorSecondary => Color.FromHex("#2e2e2e");
        public Color PrimaryButtonBackground => Color.FromHex("#558D69");
        public Color PrimaryButtonText => Color.White;
        public Color SecondaryButtonBackground => Color.FromHex("#5C5D61");
        public Color SecondaryButtonText => Color.White;
        public Color BottomSheetBackground => Color.FromHex("#252525");
        /// <summary>
        /// The only member tied to another: it follows PageBackground, so it always matches the
        /// page background.
        /// </summary>
        public Color InputInfoRetrieved => PageBackground;
    }
}
