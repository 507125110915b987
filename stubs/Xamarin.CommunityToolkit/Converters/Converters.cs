// Stand-in for the toolkit's value converters used in the app's XAML (Xamarin.CommunityToolkit.Converters).
using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Converters
{
    /// <summary>
    /// The toolkit's IValueConverter base type under this name is not reproduced; these converters
    /// keep to the IValueConverter members.
    /// </summary>
    public abstract class OneWayValueConverter : IValueConverter
    {
        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        /// <summary>These converters cannot be reversed, so nothing is written back.</summary>
        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Binding.DoNothing;
    }

    public class InvertedBoolConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is bool b ? !b : throw new ArgumentException("Value is not a bool.", nameof(value));

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
            Convert(value, targetType, parameter, culture);
    }

    /// <summary>True for null or an empty string.</summary>
    public class IsNullOrEmptyConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value == null || value is string s && s.Length == 0;
    }

    /// <summary>True for any value other than null or an empty string.</summary>
    public class IsNotNullOrEmptyConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            !(value == null || value is string s && s.Length == 0);
    }

    /// <summary>True for a list holding at least one item.</summary>
    public class ListIsNotNullOrEmptyConverter : OneWayValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            value is IEnumerable list && list.GetEnumerator().MoveNext();
    }

    /// <summary>
    /// This stub's enum ends at Lower. The toolkit's TextCaseType also has FirstUpperRestLower, so
    /// a XAML value of that name does not parse here.
    /// </summary>
    public enum TextCaseType
    {
        None,
        Upper,
        Lower
    }

    public class TextCaseConverter : OneWayValueConverter
    {
        public TextCaseType Type { get; set; }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is string text))
                return value;
            culture ??= CultureInfo.CurrentCulture;
            return Type switch
            {
                TextCaseType.Upper => text.ToUpper(culture),
                TextCaseType.Lower => text.ToLower(culture),
                _ => text
            };
        }
    }
}
