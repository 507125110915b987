/*
 * Describes one cart line: product data, prices, discounts and media, with derived totals and a
 * variant label. Only MainImage raises change notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using SurveillanceService.Contract.Common;
using SurveillanceService.Contract.PosApi;
using Xamarin.CommunityToolkit.ObjectModel;

namespace SelfServiceMonitor.Models.PosApi
{
    public class Item : ObservableObject
    {
        private string _mainImage;
        public int CartItemIdentificator { get; set; }
        public string Ean { get; set; }
        public string Text { get; set; }
        public string ModelId { get; set; }
        public string[] ProductInformation { get; set; }
        public string Color { get; set; }
        public string Size { get; set; }
        public decimal UnitPrice { get; set; }
        /// <summary>
        /// Defaults to one, so a line built without a quantity counts as a single unit.
        /// </summary>
        public decimal Quantity { get; set; } = decimal.One;
        public decimal Total { get; set; }
        public string SerialNumber { get; set; }
        /// <summary>
        /// Stored separately; unlike TotalDiscountAmountSum, it is not derived from
        /// DiscountDetails.
        /// </summary>
        public decimal TotalDiscountAmount { get; set; }
        public string Note { get; set; }
        public UnitOfMeasure UnitOfMeasure { get; set; }
        public decimal? OverridePrice { get; set; }
        public StampCardInfo StampCardInfo { get; set; }
        public bool IsReturn { get; set; }
        public CartItemDiscountDetail[] DiscountDetails { get; set; }
        /// <summary>
        /// Adds the discounts back: Total 80 with details of 15 and 5 gives 100, and null details
        /// give Total.
        /// </summary>
        public decimal TotalAmountBeforeDiscounts => Total + (DiscountDetails?.Sum(x => x.TotalDiscountAmount) ?? 0);
        public decimal TotalDiscountAmountSum => DiscountDetails?.Sum(x => x.TotalDiscountAmount) ?? decimal.Zero;
        public bool IsGift { get; set; }
        public bool IsSecurityTagged { get; set; }
        public string RiskText { get; set; }
        public IList<ItemMediaModel> Media { get; set; }
        
        public string MainImage
        {
            get => _mainImage;
            set => SetProperty(ref _mainImage, value);
        }

        public string ToVariantString()
        {
            // Empty parts are skipped: "Red" and "M" give "Red / M", "Red" and "" give "Red", and
            // two empty parts give "".
            return String.Join(" / ", new[] { Color, Size }.Where(x => !string.IsNullOrEmpty(x)).ToArray());
        }
    }
}
