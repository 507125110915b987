// Stands for the self-checkout lanes (POS) of the stores: each command line publishes to the store's
// surveillance group what a lane would, built from the lane's basket in the data file:
//   request <store> <pos> <SurveillanceType>   a surveillance request of that type
//   status <store> <pos> <poslog file>          a POS status carrying the gzipped POSLog and the receipt
//   finish <store> <pos>                        the sale is finished (SaleFinishedInfo) and goes into the sales history
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using SurveillanceService.Contract.Common;
using SurveillanceService.Contract.POS;
using SurveillanceService.Contract.ReceiptApi;
using SurveillanceService.Contract.Surveillance;

namespace Backend
{
    public class Lanes
    {
        public const string Usage = "commands: request <store> <pos> <SurveillanceType> | status <store> <pos> <poslog file> | finish <store> <pos>";
        private readonly BackendData _data;
        private readonly Relay _relay;

        public Lanes(BackendData data, Relay relay)
        {
            _data = data;
            _relay = relay;
        }

        public static string CartId(Lane lane, int sequenceNumber) => $"{lane.Store}-{lane.Pos}-{sequenceNumber}";

        /// <summary>The payments of a sale; a sale without any was paid by card.</summary>
        public static List<PaymentData> Payments(SaleData sale) =>
            sale.Payments.Count > 0 ? sale.Payments : new List<PaymentData> { new() { Type = "Card", Amount = sale.Total } };

        /// <summary>Runs one command and says what was sent; a wrong command throws ArgumentException with the reason.</summary>
        public async Task<string> Execute(string line)
        {
            var words = (line ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            var command = words.FirstOrDefault()?.ToLowerInvariant();
            if (!((command is "request" or "status" && words.Length == 4) || (command == "finish" && words.Length == 3)))
                throw new ArgumentException(Usage);
            if (!int.TryParse(words[1], out var store) || !int.TryParse(words[2], out var pos) || _data.Lane(store, pos) is not { } lane)
                throw new ArgumentException($"no lane {words[1]} {words[2]} in the data file");

            string target;
            SurveillanceMessage message;
            lock (lane)
            {
                var sequence = (lane.Sales.LastOrDefault()?.SequenceNumber ?? 0) + 1;
                var cartId = CartId(lane, sequence);
                switch (command)
                {
                    case "request":
                        if (!Enum.TryParse<SurveillanceType>(words[3], true, out var type) || !Enum.IsDefined(type) || int.TryParse(words[3], out _))
                            throw new ArgumentException($"unknown surveillance type {words[3]}");
                        (target, message) = (SurveillanceRequest.SignalRTarget, Request(lane, cartId, type, Details(lane, type, cartId)));
                        break;
                    case "status":
                        // dotnet run starts the program in its project folder; a relative path is also tried from the caller's shell folder.
                        var file = new[] { words[3], Path.Combine(Environment.GetEnvironmentVariable("PWD") ?? "", words[3]) }.FirstOrDefault(File.Exists)
                            ?? throw new ArgumentException($"no file {words[3]}");
                        var status = SurveillancePosStatus.BuildPosStatus(Header(lane), PosUnit(lane), cartId, SaleInformation(lane), Receipt(lane, cartId));
                        status.PosLog = Gzip(File.ReadAllBytes(file));
                        status.IsSealingRequired = lane.Cart.IsSealingRequired;
                        status.BoardingPassAndFlightInfo = Flight(lane.Cart.Flight);
                        (target, message) = (SurveillancePosStatus.SignalRTarget, status);
                        break;
                    default:
                        (target, message) = (SurveillanceRequest.SignalRTarget, Request(lane, cartId, SurveillanceType.SaleFinishedInfo, Details(lane, SurveillanceType.SaleFinishedInfo, cartId)));
                        var c = lane.Cart;
                        lane.Sales.Add(new SaleData { SequenceNumber = sequence, MemberNumber = c.MemberNumber, Items = c.Items, Payments = Payments(c), Flight = c.Flight, IsSealingRequired = c.IsSealingRequired });
                        break;
                }
            }
            var json = JsonSerializer.SerializeToElement<object>(message, JsonSerialization.DefaultOptions);
            await _relay.Publish(SurveillanceSignalRHub.Name, SurveillanceSignalRHub.GetStoreSubscriptionGroupName(lane.Store), target, new[] { json }, fromApp: false);
            var kind = (message as SurveillanceRequest)?.SurveillanceType.ToString() ?? (message as SurveillancePosStatus)?.CartID;
            return $"lane {lane.Store}/{lane.Pos} -> {target} {kind} correlation {message.Header.CorrelationId}";
        }

        private SurveillanceRequest Request(Lane lane, string cartId, SurveillanceType type, object details) => new(Header(lane), PosUnit(lane), cartId)
        {
            SurveillanceType = type,
            Details = details,
            SurveillanceSaleInformation = type is SurveillanceType.SaleStarted or SurveillanceType.ForceControl ? null : SaleInformation(lane),
            MessageText = $"{lane.Name}: {Regex.Replace(type.ToString(), "(?<=[a-z])(?=[A-Z])", " ").ToLowerInvariant()}"
        };

        private object Details(Lane lane, SurveillanceType type, string cartId)
        {
            var items = lane.Cart.Items;
            var flagged = items.Where(i => i.Controls.Contains(type.ToString(), StringComparer.OrdinalIgnoreCase)).Select(ReceiptItem).ToList();
            var last = items.Select(ReceiptItem).LastOrDefault();
            switch (type)
            {
                case SurveillanceType.AgeVerification:
                    var aged = items.Where(i => i.MinAge > 0).ToList();
                    var age = aged.Select(i => i.MinAge).DefaultIfEmpty(18).Max();
                    return new AgeVerificationRequest { Message = $"Customer must be {age} or older", RequiredAge = age, ControlItems = aged.Select(ReceiptItem).ToList(), AgeVerificationPerformedInfo = "" };
                case SurveillanceType.AlarmItem:
                    return new AlarmItemRequest { AlarmItem = flagged.LastOrDefault() ?? last };
                case SurveillanceType.ItemNotForSale:
                    return new ItemNotForSaleRequest { ControlItem = flagged.LastOrDefault() ?? last };
                case SurveillanceType.SubstanceItems:
                    return new SubstanceItemsRequest { ControlItems = flagged };
                case SurveillanceType.SaleFinishedInfo:
                    var info = SaleInformation(lane);
                    return new SaleFinishedInfoRequest
                    {
                        NumberOfItems = info.NumberOfItems, SaleTotal = info.SaleTotal, Currency = info.Currency, MemberNumber = info.MemberNumber,
                        ShowControlOption = true, Receipt = Receipt(lane, cartId), BoardingPassAndFlightInfo = Flight(lane.Cart.Flight)
                    };
                default:
                    // Types without a request class of their own (e.g. those the app added) carry an empty information body.
                    try { return Activator.CreateInstance(SurveillanceTypeParser.GetRequestType(type)); }
                    catch (ArgumentException) { return new InformationMessageRequest(); }
            }
        }

        private static SignalRMessageHeader Header(Lane lane) => new(string.Empty, Guid.NewGuid().ToString(), $"POS {lane.Store}/{lane.Pos}");

        private PosUnit PosUnit(Lane lane) => new() { StoreNumber = lane.Store, PosNumber = lane.Pos, PosName = lane.Name, GroupName = lane.Group };

        private static SurveillanceSaleInformation SaleInformation(Lane lane) => new()
        {
            NumberOfItems = (int)lane.Cart.Items.Sum(i => i.Unit.Equals("Piece", StringComparison.OrdinalIgnoreCase) ? Math.Ceiling(i.Quantity) : 1),
            SaleTotal = lane.Cart.Total,
            Currency = Enum.Parse<CurrencyCode>(lane.Currency, true),
            MemberNumber = lane.Cart.MemberNumber,
            LastScannedItem = lane.Cart.Items.Select(ReceiptItem).LastOrDefault()
        };

        private static ReceiptItem ReceiptItem(ItemData i) => new()
        {
            Article = new Article { EAN = i.Ean, ItemNumber = i.Ean, ItemText = i.Text },
            Quantity = new ItemQuantity { Quantity = i.Quantity, UnitOfMeasure = Enum.Parse<UnitOfMeasure>(i.Unit, true) },
            UnitPrice = i.UnitPrice,
            Total = i.Total,
            TotalExcludingSubtotalDiscount = i.Total
        };

        private static PosReceipt Receipt(Lane lane, string cartId) => new()
        {
            CartId = cartId,
            StoreNumber = lane.Store,
            CashRegisterNumber = lane.Pos,
            SequenceNumber = (lane.Sales.LastOrDefault()?.SequenceNumber ?? 0) + 1,
            TotalAmount = lane.Cart.Total,
            Currency = Enum.Parse<CurrencyCode>(lane.Currency, true),
            Items = lane.Cart.Items.Select(i => new ArticleInfo
            {
                Ean = i.Ean, Text = i.Text, Quantity = i.Quantity, UnitOfMeasure = Enum.Parse<UnitOfMeasure>(i.Unit, true), UnitPrice = i.UnitPrice, Total = i.Total
            }).ToList()
        };

        private static BoardingPassAndFlightInfo Flight(FlightData f) => f == null ? null : new()
        {
            FlightId = f.FlightId, Destination = f.Destination, Origin = f.Origin, FiCode = f.FiCode, BoardingPassCount = f.BoardingPassCount
        };

        private static byte[] Gzip(byte[] data)
        {
            using var output = new MemoryStream();
            using (var gzip = new GZipStream(output, CompressionLevel.Optimal))
                gzip.Write(data);
            return output.ToArray();
        }
    }
}
