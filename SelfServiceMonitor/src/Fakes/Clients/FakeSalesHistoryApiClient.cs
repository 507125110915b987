/*
 * Implements ISalesHistoryApiClient without any network call. Each request builds the same two
 * fixed receipts and returns them as the previous and one-before-previous receipts. Their order
 * flips on every call, and each call completes after six seconds.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SelfServiceMonitorBackend.Client.SalesHistoryApi;
using SelfServiceMonitorBackend.Contracts.SalesHistoryApi;

namespace SelfServiceMonitor.Fakes.Clients
{
    public class FakeSalesHistoryApiClient : ISalesHistoryApiClient
    {
        /// <summary>
        /// Counts the calls made so far; its parity decides which receipt comes first.
        /// </summary>
        int _counter = 0;

        public async Task<SaleHistory> GetSalesHistoryForCacheRegister(int storeNumber, int posNumber)
        {
            // The totals agree with the items: 1 × 2 + 3 × 1 = 5, which matches TotalAmount.
            var receipt1 = new PosReceipt("87-1-2")
            {
                TotalAmount = 5,
                SequenceNumber = 2,
                BoardingPassAndFlightInfo = new BoardingPassAndFlightInfo
                {
                    BoardingPassCount = 1,
                    Destination = "London",
                    FiCode = "X-123-D",
                    FlightId = "1"
                },
                Items = new List<ArticleInfo>
                {
                    new ArticleInfo
                    {
                        Text = "Cola",
                        Quantity = 1,
                        Total = 2,
                        UnitPrice= 2,
                        UnitOfMeasure = UnitOfMeasure.Piece,
                    },
                    new ArticleInfo
                    {
                        Text = "Cofola",
                        Quantity = 3,
                        Total = 3,
                        UnitPrice = 1,
                        UnitOfMeasure = UnitOfMeasure.Piece,
                    }
                }
            };

            // Uses the same receipt id as receipt1. Its items sum to 3 × 2 + 1 × 4 = 10, which
            // matches TotalAmount.
            var receipt2 = new PosReceipt("87-1-2")
            {
                TotalAmount = 10,
                SequenceNumber = 1,
                BoardingPassAndFlightInfo = new BoardingPassAndFlightInfo
                {
                    BoardingPassCount = 1,
                    Destination = "Berlin",
                    FiCode = "123-DD-23",
                    FlightId = "23"
                },
                Items = new List<ArticleInfo>
                {
                    new ArticleInfo
                    {
                        Text = "Flower",
                        Quantity = 3,
                        Total = 6,
                        UnitPrice= 2,
                        UnitOfMeasure = UnitOfMeasure.Piece,
                    },
                    new ArticleInfo
                    {
                        Text = "Apple",
                        Quantity = 1,
                        Total = 4,
                        UnitPrice = 4,
                        UnitOfMeasure = UnitOfMeasure.Kilogram,
                    }
                }
            };

            // Only posNumber is copied into the result; storeNumber plays no part. The first call
            // (_counter 0) puts receipt1 as PreviousReceipt, the second call puts receipt2 there,
            // and so on alternately.
            var saleHistory = new SaleHistory
            {
                PosUnitNumber = posNumber,
                PreviousReceipt = _counter % 2 == 0 ? receipt1 : receipt2,
                OneBeforePreviousReceipt = _counter % 2 == 0 ? receipt2 : receipt1
            };

            // The counter is incremented before the delay, so the order for the next call is
            // already fixed while this call is still waiting.
            _counter++;
            // Every call waits six seconds before returning the history.
            await Task.Delay(6000);

            return saleHistory;
        }
    }
}
