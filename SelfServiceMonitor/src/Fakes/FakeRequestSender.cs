/*
 * Simulates self-service checkout traffic by building the surveillance messages of each sale and
 * passing them one at a time to a caller-supplied handler, with pauses between them. SendRequests
 * starts one TestCase task per register, staggered by CashRegisterDelayInMs, and does not wait for
 * them to finish. Each TestCase loops over its sales: it builds the sale start, three POS status
 * updates, an age check request and answer, and a sale finish, then delivers them in that order.
 * Helper methods supply a new header for each message, fixed sale figures, and receipts whose item
 * count grows with each update. Registers share only the handler, which can be called from several
 * register tasks at overlapping times.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using SurveillanceService.Contract.Common;
using SurveillanceService.Contract.POS;
using SurveillanceService.Contract.ReceiptApi;
using SurveillanceService.Contract.Surveillance;

namespace SelfServiceMonitor.Fakes
{
    /// <summary>
    /// Default settings for simulated traffic: 13 registers numbered 6 to 18 in store 222, each
    /// running 10 sales.
    /// </summary>
    public class FakeRequestSenderData
    {
        /// <summary>
        /// Every PosUnit, receipt and cart id carries this store number.
        /// </summary>
        public int StoreNumber { get; set; } = 222;

        /// <summary>
        /// This is the number of sales each register plays. With zero, a register's task sends
        /// nothing and ends at once.
        /// </summary>
        public int NumberOfRetries { get; set; } = 10;

        public int NumberOfCashRegisters { get; set; } = 13;

        /// <summary>
        /// This pause follows the gap after a sale's last message. With the defaults, the wait
        /// between two sales is 3 + 4 = 7 seconds.
        /// </summary>
        public int DelayBetweenRetriesInMs { get; set; } = 4 * 1000;

        /// <summary>
        /// The gap follows each of the seven messages of a sale, including the last one.
        /// </summary>
        public int DelayBetweenRequestsInMs { get; set; } = 3 * 1000;

        /// <summary>
        /// The wait comes before every register starts, including the first. With the defaults,
        /// register 6 starts at 2 seconds and register 18 at 26 seconds.
        /// </summary>
        public int CashRegisterDelayInMs { get; set; } = 2 * 1000;

        /// <summary>
        /// Register numbers run from FirstCashRegister up to FirstCashRegister +
        /// NumberOfCashRegisters - 1. With the defaults, that is 6 to 18.
        /// </summary>
        public int FirstCashRegister { get; set; } = 6;
    }

    public static class FakeRequestSender
    {
        /// <summary>
        /// Registers start 2 seconds apart so their messages interleave. The sales tasks are
        /// collected but never awaited, so this returns once the last register has started.
        /// </summary>
        public static async Task SendRequests(FakeRequestSenderData data, Action<object> surveillanceMessageHandler)
        {
            var tasks = new List<Task>();

            // The upper bound is exclusive. For example, 6 + 13 = 19 stops the loop after register
            // 18.
            for (int crIndex = data.FirstCashRegister; crIndex < data.FirstCashRegister + data.NumberOfCashRegisters; crIndex++)
            {
                await Task.Delay(data.CashRegisterDelayInMs);
                // TestCase runs synchronously up to its first await. So each register's sale-start
                // message reaches the handler before this loop waits for the next register.
                tasks.Add(TestCase(data.StoreNumber, crIndex, data.NumberOfRetries, data.DelayBetweenRetriesInMs, data.DelayBetweenRequestsInMs, surveillanceMessageHandler));
            }
        }

        /// <summary>
        /// Plays one register's sales in a fixed order: start, two status updates, age check
        /// request, status, age check answer, finish. Each message is 3 seconds apart and sales are
        /// a further 4 seconds apart.
        /// </summary>
        private static async Task TestCase(int storeNumber, int crIndex, int numberOfRetries, int delayBetweenRetriesInMs, int delayBetweenRequestsInMs, Action<object> surveillanceMessageHandler)
        {
            for (int i = 0; i < numberOfRetries; i++)
            {
                // The same register identity is rebuilt for every sale. GroupName is just the
                // register number as text.
                var posUnit = new PosUnit { GroupName = crIndex.ToString(CultureInfo.CurrentCulture), PosName = $"Register {crIndex}", PosNumber = crIndex, StoreNumber = storeNumber };
                // The cart id ties every message of one sale together; for example, store 222,
                // register 6, sale 0 gives "222-6-0".
                var cartId = $"{storeNumber}-{crIndex}-{i}";

                // All seven messages are built before any is sent. This is needed because the age
                // check answer copies its correlation id from the request's header.
                var saleStartedRequest = SurveillanceRequest.CreateSaleStartedRequest(
                    GetHeaderInfo(),
                    posUnit,
                    cartId,
                    new SaleStartedRequest());

                // The three status updates carry receipts with 1, 2 and 3 items. Their totals are
                // 200, 400 and 600, so the cart appears to grow as the sale goes on.
                var posStatusRequest = SurveillancePosStatus.BuildPosStatus(
                    GetHeaderInfo(),
                    posUnit,
                    cartId,
                    GetFakeSurveillanceSaleInformation(),
                    GetFakePosReceipt(storeNumber, crIndex, i, 1));

                var posStatus2Request = SurveillancePosStatus.BuildPosStatus(
                    GetHeaderInfo(),
                    posUnit,
                    cartId,
                    GetFakeSurveillanceSaleInformation(),
                    GetFakePosReceipt(storeNumber, crIndex, i, 2));

                // The age check asks for age 18 and lists one control item of 2 pieces totalling
                // 200.
                var ageVerificationRequest = SurveillanceRequest.CreateAgeControlRequest(
                    GetHeaderInfo(),
                    posUnit,
                    cartId,
                    GetFakeSurveillanceSaleInformation(),
                    new AgeVerificationRequest
                    {
                        Message = "Message",
                        RequiredAge = 18,
                        AgeVerificationPerformedInfo = "AgeVerificationPerformedInfo",
                        ControlItems = new List<ReceiptItem>
                            {
                                new ReceiptItem
                                {
                                     Article = new Article
                                     {
                                         EAN = "0",
                                         ItemText = "Item 0"
                                     },
                                     Quantity = new ItemQuantity
                                     {
                                         Quantity = 2,
                                         UnitOfMeasure = UnitOfMeasure.Piece,
                                     },
                                     Total = 200,
                                }
                            }
                    });

                var posStatus3Request = SurveillancePosStatus.BuildPosStatus(
                    GetHeaderInfo(),
                    posUnit,
                    cartId,
                    GetFakeSurveillanceSaleInformation(),
                    GetFakePosReceipt(storeNumber, crIndex, i, 3));

                var ageVerificationResponseHeader = GetHeaderInfo();
                // The answer reuses the request's correlation id, so a receiver can pair it with
                // the pending age check.
                ageVerificationResponseHeader.CorrelationId = ageVerificationRequest.Header.CorrelationId;

                // Unlike the request builders, the answer takes no cart id. It is linked to the
                // sale only through the copied correlation id and the register.
                var ageVerificationResponse = SurveillanceResponse.CreateAgeControlResponse(
                    ageVerificationResponseHeader,
                    posUnit,
                        new AgeVerificationResponse
                        {
                            AgeType = AgeType.AgeNoDoubtAccepted,
                            AgeVerificationPerformedInfo = "Test",
                            VerifiedAge = 25,
                            Confirmed = true
                        });

                // The finish message uses a 4-item receipt, which gives a receipt total of 800.
                var saleFinishedRequest = SurveillanceRequest.CreateSaleFinishedInfoRequest(
                    GetHeaderInfo(), 
                    posUnit, cartId, 
                    new SaleFinishedInfoRequest
                    {
                        Currency = CurrencyCode.USD,
                        BoardingPassAndFlightInfo = new BoardingPassAndFlightInfo
                        {
                            BoardingPassCount = 1,
                            Destination = "ABC",
                            FiCode = "A",
                            FlightId = "AB123"
                        },
                        NumberOfItems = 2,
                        SaleTotal = 200,
                        Receipt = GetFakePosReceipt(storeNumber, crIndex, i, 4)
                    });


                // When the handler is null, nothing is delivered, but the delays still run. The
                // task therefore takes its full time: with the defaults, 10 × 21 s of message gaps
                // plus 9 × 4 s between sales, 246 seconds.
                surveillanceMessageHandler?.Invoke(saleStartedRequest);
                await Task.Delay(delayBetweenRequestsInMs);

                surveillanceMessageHandler?.Invoke(posStatusRequest);
                await Task.Delay(delayBetweenRequestsInMs);

                surveillanceMessageHandler?.Invoke(posStatus2Request);
                await Task.Delay(delayBetweenRequestsInMs);

                surveillanceMessageHandler?.Invoke(ageVerificationRequest);
                await Task.Delay(delayBetweenRequestsInMs);

                surveillanceMessageHandler?.Invoke(posStatus3Request);
                await Task.Delay(delayBetweenRequestsInMs);

                surveillanceMessageHandler?.Invoke(ageVerificationResponse);
                await Task.Delay(delayBetweenRequestsInMs);

                surveillanceMessageHandler?.Invoke(saleFinishedRequest);
                await Task.Delay(delayBetweenRequestsInMs);

                // Skips the gap after the last sale so the task ends as soon as its final message
                // is sent.
                if (i < numberOfRetries - 1)
                {
                    await Task.Delay(delayBetweenRetriesInMs);
                }
            }
        }

        /// <summary>
        /// Each call returns a new object with the same fixed figures, so no two messages share one
        /// instance.
        /// </summary>
        private static SurveillanceSaleInformation GetFakeSurveillanceSaleInformation()
        {
            return new SurveillanceSaleInformation
            {
                Currency = CurrencyCode.USD,
                NumberOfItems = 2,
                NumberOfItemsDeleted = 0,
                SaleTotal = 120
            };
        }

        /// <summary>
        /// The cart id has the same store-register-sale form as in TestCase, so the receipts match
        /// their messages. TotalAmount is numberOfItems × 200; for example, 3 items give 600. Item
        /// i has EAN i and text "Item i", and each item is 2 pieces for 200.
        /// </summary>
        private static PosReceipt GetFakePosReceipt(int storeNumber, int cashRegisterNumber, int sequenceNumber, int numberOfItems)
        {
            return new PosReceipt
            {
                CartId = $"{storeNumber}-{cashRegisterNumber}-{sequenceNumber}",
                CashRegisterNumber = cashRegisterNumber,
                Currency = CurrencyCode.USD,
                SequenceNumber = sequenceNumber,
                StoreNumber = storeNumber,
                TotalAmount = numberOfItems * 200,
                Items = Enumerable.Range(0, numberOfItems).Select(i => new ArticleInfo
                {
                    Ean = i.ToString(CultureInfo.CurrentCulture),
                    Quantity = 2,
                    Total = 200,
                    UnitOfMeasure = UnitOfMeasure.Piece,
                    Text = $"Item {i}",
                }).ToList()
            };
        }

        /// <summary>
        /// Each call creates a separate header with a newly generated Guid among its arguments.
        /// TenantId and Username are the same on every message.
        /// </summary>
        private static SignalRMessageHeader GetHeaderInfo()
        {
            SignalRMessageHeader header = new SignalRMessageHeader(
                Guid.Empty.ToString(),
                Guid.NewGuid().ToString(),
                "SelfServiceMonitor")
            {
                TenantId = "tenant",
                Username = "CustomerControl"
            };

            return header;
        }
    }
}
