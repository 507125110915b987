/*
 * Builds a random sale record and, unless a POS unit is passed in, a random POS unit for a store.
 * Both are returned through out parameters. The sale always has SEK currency, member number "1234"
 * and the same fixed last scanned article, quantity one piece.
 */
using System;
using SurveillanceService.Contract.Common;
using SurveillanceService.Contract.ReceiptApi;
using SurveillanceService.Contract.Surveillance;

namespace SelfServiceMonitor.Services.SurvellianceService
{
    public static  class Helpers
    {
        public static void CreateDummyPosData(int? storeNo, out PosUnit posUnitOut, out SurveillanceSaleInformation surveillanceSaleInformationOut, PosUnit posUnitIn = null)
        {
            // A null store number becomes 250. It only matters when a new POS unit is built,
            // because a passed-in unit is returned as is.
            var storeNoUsed = storeNo ?? 250;

            var rnd = new Random();
            var rnd2 = new Random();

            // The upper bound of Random.Next is exclusive, so item counts run from 1 to 19 and
            // totals from 1 to 4999.
            var surveillanceSaleInformation = new SurveillanceSaleInformation
            {
                NumberOfItems = rnd.Next(1, 20),
                SaleTotal = rnd.Next(1, 5000),
                Currency = CurrencyCode.SEK,
                MemberNumber = "1234",
                LastScannedItem = new ReceiptItem()
                {
                    Article = new Article()
                    {
                        EAN = "654321",
                        ItemText = "Coca Cola",
                        SizeText = "1,5l"
                    },
                    Quantity = new ItemQuantity()
                    {
                        Quantity = 1,
                        UnitOfMeasure = UnitOfMeasure.Piece
                    },
                    UnitPrice = 23,
                    Total = 23,
                    TotalExcludingSubtotalDiscount = 0,
                    TotalDiscount = 0,
                    TotalDiscountExcludingSubtotal = 0
                }
            };

            surveillanceSaleInformationOut = surveillanceSaleInformation;

            if (posUnitIn == null)
            {
                // Gives 1 to 9. For example, a POS number of 4 produces the name "A - 4".
                var posNoUsed = rnd.Next(1, 10);

                // rnd2.Next(1, 3) returns 1 or 2, so the group name is "Group 1" or "Group 2".
                var posUnit = new PosUnit()
                {
                    StoreNumber = storeNoUsed,
                    PosNumber = posNoUsed,
                    PosName = $"A - {posNoUsed}",
                    GroupName = $"Group {rnd2.Next(1, 3)}"
                };

                posUnitOut = posUnit;
            }
            else
            {
                // A supplied unit is passed through unchanged, so repeated calls can reuse one POS
                // unit with new sale data.
                posUnitOut = posUnitIn;
            }
        }
    }
}
