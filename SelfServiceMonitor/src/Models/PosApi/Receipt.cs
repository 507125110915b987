/*
 * Holds a cart receipt: totals, items, coupons, loyalty and bonus, along with derived totals.
 * Setting CartId also fills in the store, register and sequence numbers from it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Text.Json.Serialization;
using TALMEVIO.POSReporting.POSLogExtractorCore.Engine;
using SurveillanceService.Contract.Common;
using SurveillanceService.Contracts.PosApi;
using Xamarin.CommunityToolkit.ObjectModel;

namespace SelfServiceMonitor.Models.PosApi
{
    public class Receipt : ObservableObject
    {
        private string _cartId;

        /// <summary>
        /// Collections start empty, so TotalQuantity and item loops work on a new receipt.
        /// </summary>
        public Receipt()
        {
            Items = new List<Item>();
            PendingItems = ImmutableArray<Item>.Empty;
            AvailableCoupons = new List<CouponInfo>();
        }

        public string CartId
        {
            get => _cartId;
            // Expects at least three integers separated by '-': "12-3-456" sets 12, 3 and 456, and
            // extra parts are ignored. A null value, fewer parts or non-numbers throw after
            // _cartId is already stored.
            set
            {
                _cartId = value;
                var result = value.Split("-");
                StoreNumber = int.Parse(result[0]);
                CashRegisterNumber = int.Parse(result[1]);
                SequenceNumber = int.Parse(result[2]);
            }
        }

        public int StoreNumber { get; set; }

        public int CashRegisterNumber { get; set; }

        public int SequenceNumber { get; set; }

        public decimal TotalAmount { get; set; }
        public CurrencyCode? Currency { get; set; }
        public decimal TotalDiscount { get; set; }

        public decimal TotalAmountBeforeDiscounts => TotalAmount + TotalDiscount;
        public decimal TotalAmountBeforeBonus => TotalAmount + BonusAmountUsed;
        /// <summary>
        /// Lines with a non-default UnitOfMeasure count as one each, and the others add their
        /// Quantity, so a quantity-2 line plus a 0.75 line of another unit gives 3.
        /// </summary>
        public decimal TotalQuantity => Items.Sum(x => x.UnitOfMeasure != default(UnitOfMeasure) ? decimal.One : x.Quantity);
        public List<Item> Items { get; set; }
        public List<CouponInfo> AvailableCoupons { get; set; }
        public ImmutableArray<Item> PendingItems { get; set; }
        public DateTimeOffset EndDateTimeUtc { get; set; }
        public string CartNote { get; set; }
        public string DigitalReceiptEmail { get; set; }
        public string MobilePhoneNo { get; set; }
        public bool IsFailed { get; set; }
        public bool IsCartWithReturns { get; set; }
        public CartLoyalty CartLoyalty { get; set; }
        public Bonus Bonus { get; set; }
        public decimal BonusAmountUsed { get; set; }

        [JsonIgnore]
        public bool HasRemainingBonus => Bonus?.Balance > BonusAmountUsed && TotalAmountBeforeBonus > BonusAmountUsed;
    }
}
