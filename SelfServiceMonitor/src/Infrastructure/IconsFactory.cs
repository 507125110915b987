/*
 * Holds icon glyph strings and wraps one in a FontImageSource, together with the font that
 * contains it. Most glyphs come from the Material icon font and three come from a custom font.
 * CreateImageSource tells the two apart only by comparing the glyph against those three values, so
 * a new custom glyph must also be added to that list.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace SelfServiceMonitor.Infrastructure
{
    public static class IconsFactory
    {
        // https://materialdesignicons.com/cdn/4.6.95/
        // https://devanthro.com/material-design-icon-cheat-sheet/
        // https://github.com/Templarian/MaterialDesign/blob/b3e50914571e49cf5b7f336b4db3bf37dfed0f03/css/materialdesignicons.scss

        private const string MaterialIconsFont = "MaterialIconsFont";
        private const string CustomIconsFont = "CustomIconsFont";

        // The glyph code is taken from the icon's css "content" value, e.g. mdi-qrcode has "\F0432".

        public const string Qrcode = "\U000F0432";
        public static string ImageOutline => "\U000F0976";
        public static string ViewHeadline => "\U000F0571";
        public static string ViewAgenda => "\U000F056A";
        public static string AccountPlus => "\U000F0014";
        public static string ArrowLeft => "\U000F004D";
        public static string Close => "\U000F0156";
        public static string Camera => "\U000F0100";
        public static string ChevronUp => "\U000F0143";
        public static string ChevronDown => "\U000F0140";
        public static string Cart => "\U000F0110";
        public static string Flash => "\U000F0241";
        public static string FlashAuto => "\U000F0242";
        public static string AccountBox => "\U000F0006";
        public static string CheckboxMarked => "\U000F0132";
        public static string CheckboxBlankOutline => "\U000F0131";
        public static string FlashOff => "\U000F0243";
        public static string CameraSwitch => "\U000F0108";
        public const string Video = "\U000F0567";
        public const string FormatLineSpacing = "\U000F0278";
        /// <summary>
        /// These three are single BMP private-use code points, and they are the only glyphs drawn
        /// with CustomIconsFont.
        /// </summary>
        public static string LineNote => "\uE900";
        public static string PlusMinus => "\uE901";
        public static string AccountPlusInverted => "\uE902";
        public static string SwapHorizontal => "\U000F04E1";
        public static string Flag = "\U000F023B";
        public static string Store => "\U000F04DC";
        public static string Wrench => "\U000F05B7";

        public static FontImageSource CreateImageSource(string icon, Color color) {
            // PlusMinus yields CustomIconsFont, while Cart or any other string yields
            // MaterialIconsFont.
            var fontFamily = new[] { PlusMinus, AccountPlusInverted, LineNote }.Contains(icon) ?  CustomIconsFont : MaterialIconsFont;
            return new FontImageSource {  FontFamily = fontFamily, Glyph = icon, Color = color };
        }
    }
}
