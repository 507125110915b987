/*
 * Builds a random sale snapshot and, unless one is passed in, a random till unit, returning both
 * through out parameters. Item count and total change on every call, while the last scanned item
 * is always the same fixed article. A till unit that is passed in is returned as it is, and
 * otherwise a new one is made from the store number.
 */
using SurveillanceService.Contract.Common;
using SurveillanceService.Contract.ReceiptApi;
using SurveillanceService.Contract.Surveillance;

using System;
using System.Globalization;
namespace SelfServiceMonitor.Services.SurveillanceService
{
    /// <summary>
    /// Helpers
    /// </summary>
    public static class Helpers
    {
        /// <summary>
        /// Ceates dummy Pos data
        /// </summary>
        /// <param name="storeNo">Store number</param>
        /// <param name="posUnitOut">Out parameter containing Pos data</param>
        /// <param name="surveillanceSaleInformationOut">Out parameter containing sale information or null</param>
        /// <param name="posUnitIn">In parameter containing Pos data</param>
        public static void CreateDummyPosData(int? storeNo, out PosUnit posUnitOut,
            out SurveillanceSaleInformation surveillanceSaleInformationOut,
            PosUnit posUnitIn = null)
        {
            // A null store number falls back to 250.
            int storeNumber = storeNo ?? 250;
            Random rnd = new();
            Random rnd2 = new();

            // Next excludes its upper bound, so NumberOfItems falls in 1–19 and SaleTotal in
            // 1–4999. The last item is always one piece priced at 23.
            SurveillanceSaleInformation surveillanceSaleInformation = new()
            {
                NumberOfItems = rnd.Next(1, 20),
                SaleTotal = rnd.Next(1, 5000),
                Currency = CurrencyCode.SEK,
                MemberNumber = "1234",
                LastScannedItem = new ReceiptItem
                {
                    Article = new Article
                    {
                        EAN = "654321",
                        ItemText = "Coca Cola",
                        SizeText = "1,5l"
                    },
                    Quantity = new ItemQuantity
                    {
                        Quantity = 1m,
                        UnitOfMeasure = UnitOfMeasure.Piece
                    },
                    UnitPrice = 23,
                    Total = 23m,
                    TotalExcludingSubtotalDiscount = 0m,
                    TotalDiscount = 0m,
                    TotalDiscountExcludingSubtotal = 0m,
                }
            };
            surveillanceSaleInformationOut = surveillanceSaleInformation;
            // Passing the unit from an earlier call keeps the same till while the sale data
            // changes on each call.
            if (posUnitIn == null)
            {
                // Gives a till number from 1 to 9; for example, 4 gives the name "A - 4". The
                // group is "Group 1" or "Group 2".
                int posNumber = rnd.Next(1, 10);
                posUnitOut = new PosUnit
                {
                    StoreNumber = storeNumber,
                    PosNumber = posNumber,
                    PosName = "A - " + posNumber.ToString(CultureInfo.CurrentCulture),
                    GroupName = $"Group {rnd2.Next(1, 3)}"
                };
            }
            else
            {
                posUnitOut = posUnitIn;
            }
        }
    }
}
