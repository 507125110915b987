/*
 * Formats quantities and units of measure as display strings for bindings. Convert picks a path by
 * the runtime type of the value: an Item needs a boolean string parameter choosing long or short
 * piece labels, a bare UnitOfMeasure yields only its unit label, and an ItemQuantity is copied
 * into a CartItemQuantity so both share one formatter. The public static overloads can also be
 * called directly, and every path that prints a number ends in GetFormattedString.
 */
using System;
using System.Globalization;
using SelfServiceMonitor.Models.PosApi;
using SelfServiceMonitor.Resources;
using SurveillanceService.Contract.Common;
using SurveillanceService.Contracts.PosApi;
using Xamarin.Forms;

namespace SelfServiceMonitor.Converters
{
    public class QuantityConverter:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case null:
                    return null;
                case Item item:
                {
                    // parameter is supposed to be a string representation of a bool.
                    if (bool.TryParse(parameter?.ToString(), out var isImageView))
                    {
                        // Return items are shown as negative. Only a positive quantity is negated,
                        // so converting the same Item again does not flip it back: Quantity 2
                        // becomes -2, and a later call leaves -2. The new value is written to
                        // item.Quantity.
                        item.Quantity = item.IsReturn && item.Quantity > 0 ? decimal.Negate(item.Quantity) : item.Quantity;
                        return LocalizedQuantityAndUnitOfMeasure(item, isImageView);
                    }

                    // A null or unparseable parameter leaves the switch, so the Item yields null
                    // and its quantity is not touched.
                    break;
                }
                case UnitOfMeasure unitOfMeasure:
                    return LocalizedQuantityAndUnitOfMeasure(unitOfMeasure);
                case CartItemQuantity cartItemQuantity:
                    return LocalizedQuantityAndUnitOfMeasure(cartItemQuantity);
                // ItemQuantity carries the same two fields, so copying them into a
                // CartItemQuantity reuses that overload, which means pieces get the short label
                // here.
                case ItemQuantity itemQuantity:
                {
                        var cartItemQuantity = new CartItemQuantity
                        {
                            Quantity = itemQuantity.Quantity,
                            UnitOfMeasure = itemQuantity.UnitOfMeasure
                        };
                        return LocalizedQuantityAndUnitOfMeasure(cartItemQuantity);
                }
            }
            return null;
        }

        /// <summary>
        /// Only pieces depend on isImageView: true picks the long piece label, false the short one;
        /// every other unit has a single label.
        /// </summary>
        public static string LocalizedQuantityAndUnitOfMeasure(Item item, bool isImageView)
        {
            switch (item.UnitOfMeasure)
            {
                case UnitOfMeasure.Piece:
                    return isImageView ? GetFormattedString(item.Quantity, AppResources.UnitOfMeasure_Piece_Long) : GetFormattedString(item.Quantity, AppResources.UnitOfMeasure_Piece_Short);
                case UnitOfMeasure.Kilogram:
                    return GetFormattedString(item.Quantity, AppResources.UnitOfMeasure_Kilogram);
                case UnitOfMeasure.Liter:
                    return GetFormattedString(item.Quantity, AppResources.UnitOfMeasure_Liter);
                case UnitOfMeasure.Gram:
                    return GetFormattedString(item.Quantity, AppResources.UnitOfMeasure_Gram);
                case UnitOfMeasure.Meter:
                    return GetFormattedString(item.Quantity, AppResources.UnitOfMeasure_Meter);
                case UnitOfMeasure.Meter2:
                    return GetFormattedString(item.Quantity, AppResources.UnitOfMeasure_Meter2);
                case UnitOfMeasure.Hour:
                    return GetFormattedString(item.Quantity, AppResources.UnitOfMeasure_Hour);
                default:
                    return GetFormattedString(item.Quantity, AppResources.UnitOfMeasure_Hour);
            }
        }

        /// <summary>
        /// Returns the unit label alone with no number; pieces use the long label here.
        /// </summary>
        public static string LocalizedQuantityAndUnitOfMeasure(UnitOfMeasure measure)
        {
            switch (measure)
            {
                case UnitOfMeasure.Piece:
                    return AppResources.UnitOfMeasure_Piece_Long;
                case UnitOfMeasure.Kilogram:
                    return AppResources.UnitOfMeasure_Kilogram;
                case UnitOfMeasure.Liter:
                    return AppResources.UnitOfMeasure_Liter;
                case UnitOfMeasure.Gram:
                    return AppResources.UnitOfMeasure_Gram;
                case UnitOfMeasure.Meter:
                    return AppResources.UnitOfMeasure_Meter;
                case UnitOfMeasure.Meter2:
                    return AppResources.UnitOfMeasure_Meter2;
                case UnitOfMeasure.Hour:
                    return AppResources.UnitOfMeasure_Hour;
                default:
                    return AppResources.UnitOfMeasure_Piece_Short;
            }
        }

        /// <summary>
        /// Same mapping as the Item overload with isImageView false, but without the sign change
        /// for return items.
        /// </summary>
        public static string LocalizedQuantityAndUnitOfMeasure(CartItemQuantity quantity)
        {
            switch (quantity.UnitOfMeasure)
            {
                case UnitOfMeasure.Piece:
                    return GetFormattedString(quantity.Quantity, AppResources.UnitOfMeasure_Piece_Short);
                case UnitOfMeasure.Kilogram:
                    return GetFormattedString(quantity.Quantity, AppResources.UnitOfMeasure_Kilogram);
                case UnitOfMeasure.Liter:
                    return GetFormattedString(quantity.Quantity, AppResources.UnitOfMeasure_Liter);
                case UnitOfMeasure.Gram:
                    return GetFormattedString(quantity.Quantity, AppResources.UnitOfMeasure_Gram);
                case UnitOfMeasure.Meter:
                    return GetFormattedString(quantity.Quantity, AppResources.UnitOfMeasure_Meter);
                case UnitOfMeasure.Meter2:
                    return GetFormattedString(quantity.Quantity, AppResources.UnitOfMeasure_Meter2);
                case UnitOfMeasure.Hour:
                    return GetFormattedString(quantity.Quantity, AppResources.UnitOfMeasure_Hour);
                default:
                    return GetFormattedString(quantity.Quantity, AppResources.UnitOfMeasure_Hour);
            }
        }

        /// <summary>
        /// Whole quantities print with no decimals and others with two, both with group separators
        /// and the unit appended with no space. Example with unit U: 3 gives "3U", 1.5 gives
        /// "1.50U", -2 gives "-2U", and 1234.5 gives "1,234.50U" under an English culture.
        /// string.Format here uses the current culture, not the culture passed to Convert.
        /// </summary>
        private static string GetFormattedString(decimal quantity, string unit)
        {
            return string.Format(
                (quantity % 1 == 0) ? "{0:N0}{1}" : "{0:N2}{1}",
                quantity,
                unit);
        }

        /// <summary>
        /// Returns null instead of throwing, so a reverse binding receives no value.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
