/*
 * Turns a gzip-compressed POS log into a Receipt. UnzipToString inflates the bytes to text.
 * PosLogToReceipt then parses that XML with a POSLogReader, runs its three Read calls, and maps
 * its transaction and article data onto the Receipt and Item models.
 */
using TALMEVIO.POSReporting.POSLogExtractorCore.Engine;
using SelfServiceMonitor.Models.PosApi;
using System.Collections.Generic;
using System.Linq;

namespace SelfServiceMonitor.Infrastructure.PosLogService
{
    public static class PosLogService
    {
        public static string UnzipToString(byte[] zipped)
        {
            // Gunzip decodes the inflated bytes as UTF-16 little-endian when they start with that
            // encoding's byte-order mark, and with Encoding.Default otherwise.
            return KasseCompress.Gunzip(zipped);
        }

        public static Receipt PosLogToReceipt(string unzippedPosLog)
        {
            // XDocument.Parse throws an XmlException on malformed text, and this method does not
            // catch it.
            POSLogReader reader =
                new POSLogReader(
                    System.Xml.Linq.XDocument.Parse(unzippedPosLog).Root,
                    new POSLogReaderOptions()
                    {
                        KeepOriginalArticleLines = true
                    });

            reader.ReadPOSLogBase();
            reader.ReadPOSLogTransaction();
            reader.ReadPOSLogArticles(new ReadPosLogArticlesOptions());

            // The cart id joins store, workstation and sequence with dashes: store 123,
            // workstation 4 and sequence 567 give "123-4-567".
            string cartId = reader.TransactionData.RetailStoreID + "-" + reader.TransactionData.WorkstationID + "-" + reader.TransactionData.SequenceNumber;
            // The same three ids are also parsed as integers. int.Parse throws a FormatException
            // if any of them is empty or non-numeric, so such a log yields no receipt.
            return new Receipt
            {
                CartId = cartId,
                StoreNumber = int.Parse(reader.TransactionData.RetailStoreID),
                CashRegisterNumber = int.Parse(reader.TransactionData.WorkstationID),
                SequenceNumber = int.Parse(reader.TransactionData.SequenceNumber),
                TotalAmount = reader.TransactionData.SaleTotal,
                Currency = CurrencyCodeMapper.Map(reader.TransactionData.CurrencyCode),
                Items = ArticlesToItems(reader.ArticlesData),
                AvailableCoupons = reader.CouponData
            };
        }

        /// <summary>
        /// Select keeps the reader's article order, so the items follow the same line order.
        /// </summary>
        private static List<Item> ArticlesToItems(List<ArticleInfo> articles)
        {
            return articles
                .Select(article =>
                {
                    // Each article becomes one Item. The discount is the line discount plus the
                    // subtotal discount. A Return direction sets IsReturn, and any gift receipt
                    // info sets IsGift.
                    return new Item
                    {
                        Ean = article.ArticleID,
                        Text = article.ShortDescription,
                        ModelId = article.ModelId,
                        Color = article.Color,
                        Size = article.Size,
                        Quantity = article.Quantity_Amount,
                        UnitOfMeasure = UnitOfMeasureMapper.Map(article.Quantity_UnitOfMeasure),
                        UnitPrice = article.UnitPrice,
                        Total = article.ExtendedAmountRounded,
                        SerialNumber = article.SerialNumber,
                        TotalDiscountAmount = article.Discount + article.DiscountSubtotal,
                        Note = article.LineNote,
                        IsReturn = article.Direction == Direction.Return,
                        IsGift = article.GiftReceiptInfo != null
                    };
                })
                .ToList();
        }
    }
}
