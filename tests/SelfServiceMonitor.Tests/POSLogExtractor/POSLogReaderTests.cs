/*
 * These tests turn POSLog XML into an XElement root and drive the POSLog reader through the reads
 * that the shared Read helper runs in a fixed order: base, transaction, then articles. Tests that
 * need coupons or gift-card balances make those reads afterwards on the returned reader. The
 * sample sale is a file copied next to the test assembly. One test extends that sample in memory
 * with a balance transaction. The last two tests pin the exceptions for text that is not XML and
 * for a POSLog with no transaction.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using TALMEVIO.POSReporting.POSLogExtractorCore.Engine;
using Xunit;

namespace SelfServiceMonitor.Tests.POSLogExtractor
{
    public class POSLogReaderTests
    {
        // The calls the app's PosLogService makes to turn a till's POSLog into a receipt.
        private static POSLogReader Read(string posLog)
        {
            var reader = new POSLogReader(XDocument.Parse(posLog).Root, new POSLogReaderOptions { KeepOriginalArticleLines = true });
            // Each test gets the reader only after these three reads have run in this order.
            reader.ReadPOSLogBase();
            reader.ReadPOSLogTransaction();
            reader.ReadPOSLogArticles(new ReadPosLogArticlesOptions());
            return reader;
        }

        /// <summary>
        /// AppContext.BaseDirectory is the test output folder, so sale.xml must be copied there on
        /// build.
        /// </summary>
        private static string Sample() => File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "POSLogExtractor", "Data", "sale.xml"));

        [Fact]
        public void Sale_GivesTransactionArticlesReturnAndCoupon()
        {
            var reader = Read(Sample());

            var transaction = reader.TransactionData;
            Assert.Equal(POSLogReader.SupportedVersion, reader.Version);
            Assert.Equal("12", transaction.RetailStoreID);
            Assert.Equal("3", transaction.WorkstationID);
            Assert.Equal("450", transaction.SequenceNumber);
            // This agrees with the lines below: milk 50.00 minus its 10.00 discount minus the
            // returned bread's 30.00 gives 10.00.
            Assert.Equal(10.00m, transaction.SaleTotal);
            Assert.Equal("NOK", transaction.CurrencyCode);

            Assert.Equal(2, reader.ArticlesData.Count);
            var milk = reader.ArticlesData[0];
            // One tuple compares six fields at once. Milk is 2 × 25.00 = 50.00 before its
            // discount, which is kept apart in Discount.
            Assert.Equal(("7038010001234", "Milk 1 l", 2m, "Piece", 25.00m, 50.00m), (milk.ArticleID, milk.ShortDescription, milk.Quantity_Amount, milk.Quantity_UnitOfMeasure, milk.UnitPrice, milk.ExtendedAmountRounded));
            Assert.Equal(10.00m, milk.Discount);
            Assert.NotEqual(Direction.Return, milk.Direction);
            var coupon = Assert.Single(milk.CouponReferences);
            Assert.Equal(("CPN-1", "DG1", "9990000000017"), (coupon.CouponId, coupon.BundleId, coupon.EanCode));
            Assert.Equal("Spring coupon", milk.Discounts.Single().DiscountGroup.Name);

            // A returned line keeps its quantity as logged but turns its amount and Quantity negative.
            var bread = reader.ArticlesData[1];
            Assert.Equal(("7038010005678", "Bread", 1m, 30.00m, -30.00m), (bread.ArticleID, bread.ShortDescription, bread.Quantity_Amount, bread.UnitPrice, bread.ExtendedAmountRounded));
            Assert.Equal(Direction.Return, bread.Direction);
            // Quantity_Amount stays 1 as logged, while Quantity and the amount carry the return's
            // minus sign.
            Assert.Equal(-1m, bread.Quantity);
            Assert.Equal("Damaged pack", bread.LineNote);
            // A line without coupons gives null, not an empty list.
            Assert.Null(bread.CouponReferences);

            // Coupons are read only on request, after the articles.
            reader.ReadPOSLogCoupons();
            var redeemed = Assert.Single(reader.CouponData);
            Assert.Equal(("CPN-1", 10.00m, "Spring coupon"), (redeemed.Id, redeemed.Amount, redeemed.DiscountGroup.Name));
        }

        [Fact]
        public void GiftCardBalance_SplitsValueUnitsIntoOutAndIn()
        {
            // Builds one balance unit from its Type, TypeValue and face amount in NOK.
            static string Unit(string type, string typeValue, string amount) => $"<BalanceTenderUnits Type=\"{type}\" TypeValue=\"{typeValue}\"><BalanceAmounts><Amount_Balance>"
                + $"<OriginalFaceAmount>{amount}</OriginalFaceAmount><CurrencyCode>NOK</CurrencyCode></Amount_Balance></BalanceAmounts></BalanceTenderUnits>";
            var posLog = XDocument.Parse(Sample());
            // Single throws unless the sample root has exactly one child element. The xmlns is
            // written out because XElement.Parse would otherwise put the new element in no
            // namespace.
            posLog.Root.Elements().Single().Add(XElement.Parse("<BalanceTransaction xmlns=\"http://www.bramevan.no/TALMEVIO/POSLog\" Type=\"Device\" RetailStoreID=\"12\" WorkStationID=\"3\" OperatorID=\"1001\">"
                + "<BalanceTenders><BalanceTender TenderType=\"GiftCard\">" + Unit("Total", "", "60.00") + Unit("Value", "3", "100.00") + Unit("Value", "1", "40.00")
                + "</BalanceTender></BalanceTenders></BalanceTransaction>"));
            var reader = Read(posLog.ToString());

            reader.ReadPOSLogBalance();

            // The unit of type value 3 is what came in; the others are what went out.
            var giftCard = Assert.Single(reader.BalanceData);
            // The Total unit gives no sub-entry. Value 1 becomes Out 40.00 and Value 3 becomes In
            // 100.00, listed Out first although 3 comes first in the XML. Total 60.00 equals
            // 100.00 − 40.00.
            Assert.Equal(new[] { ("Out", 40.00m), ("In", 100.00m) }, giftCard.SubInfos.Select(s => (s.TypeValue, s.Amount)));
        }

        [Fact]
        public void TextThatIsNotXml_Throws()
        {
            // XDocument.Parse throws before any reader is built.
            Assert.Throws<XmlException>(() => Read("POSLOG 12-3-450"));
        }

        [Fact]
        public void POSLogWithoutTransaction_Throws()
        {
            // A root with no transaction inside gives a NullReferenceException during Read.
            Assert.Throws<NullReferenceException>(() => Read("<POSLog xmlns=\"http://www.bramevan.no/TALMEVIO/POSLog\" />"));
        }
    }
}
