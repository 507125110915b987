/*
 * Fills a LineInfo from an article element. Most data is read from the article's parent line-item
 * element, not from the article itself. The line item must have a SequenceNumber and a
 * BeginDateTime. Note, reference, scan code, channel and structured notes are optional and are
 * only set when the matching child exists. A reference Type outside the four supported values
 * stops extraction with an exception.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Extensions = TALMEVIO.POSReporting.POSLogExtractorCore.Common.Extensions;
using TALMEVIO.POSReporting.POSLogExtractorCore.Common;
using TALMEVIO.POSReporting.POSLogExtractorCore.Engine.Infos;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine.Helper
{
    public class LineInfoHelper
    {
        /// <summary>
        /// article must have a parent. Every lookup here goes through article.Parent.
        /// </summary>
        public static void ExtractLineInfoData(LineInfo li, XElement article, XNamespace ns)
        {
            // A missing SequenceNumber element throws, and so does text that is not an integer.
            li.SequenceNumber = Convert.ToInt32(article.Parent.Element(ns + "SequenceNumber").Value);
            li.BeginDateTime = DateTime.Parse(article.Parent.Element(ns + "BeginDateTime").Value);
            // The same BeginDateTime text is parsed twice: into a plain DateTime, and into a
            // DateTimeOffset through DateTimeOffsetParser so the year-one value becomes MinValue.
            li.BeginDateTimeOffset = DateTimeOffsetParser.Parse(article.Parent.Element(ns + "BeginDateTime").Value);
            // Each optional block checks for the child with Any() and then reads only the first
            // match.
            if (article.Parent.Elements(ns + "CustomerOrderAction").Any())
            {
                li.CustomerOrderAction = article.Parent.Element(ns + "CustomerOrderAction").Value;
            }

            if (article.Parent.Elements(ns + "Note_LineItem").Any())
            {
                // A Note_LineItem present without a Note child makes Value throw.
                li.LineNote = article.Parent.Element(ns + "Note_LineItem").Element(ns + "Note").Value;
            }

            if (article.Parent.Elements(ns + "LineItemReference").Any())
            {
                AddLineItemReference(li, article.Parent.Element(ns + "LineItemReference"), ns);
            }

            if (article.Parent.Elements(ns + "OriginalScanCode").Any())
            {
                li.OriginalScanCode = article.Parent.Element(ns + "OriginalScanCode").Value;
            }

            if (article.Parent.Elements(ns + "ShoppingChannel").Any())
            {
                li.ShoppingChannel = article.Parent.Element(ns + "ShoppingChannel").Value;
            }

            AddStructuredLineNotes(li, article.Parent, ns);
        }

        /// <summary>
        /// Replaces any existing LineItemReference with a new one, then copies whichever of its
        /// child elements are present.
        /// </summary>
        private static void AddLineItemReference(LineInfo li, XElement lineItem, XNamespace ns)
        {

            li.LineItemReference = new Infos.LineItemReference();

            // The Type attribute is required. The match is exact and case-sensitive.
            switch (lineItem.Attribute("Type").Value)
            {
                case "LineItemToReturnFor":
                    li.LineItemReference.Type = LineItemReferenceType.LineItemToReturnFor;
                    break;
                case "LineItemDepositSale":
                    li.LineItemReference.Type = LineItemReferenceType.LineItemDepositSale;
                    break;
                case "LineItemGiftReceipt":
                    li.LineItemReference.Type = LineItemReferenceType.LineItemGiftReceipt;
                    break;
                case "LineItemCreatedFor":
                    li.LineItemReference.Type = LineItemReferenceType.LineItemCreatedFor;
                    break;
                default:
                    // Any other Type value, such as "lineitemtoreturnfor", aborts extraction of
                    // the whole line.
                    throw new NotImplementedException($"LineItemReferenceType \\{lineItem.Attribute("Type").Value}\\ is not supported.");
            }

            if (lineItem.Element(ns + "RetailStoreID") != null)
            {
                li.LineItemReference.RetailStoreID = lineItem.Element(ns + "RetailStoreID").Value;
            }

            if (lineItem.Element(ns + "WorkStationID") != null)
            {
                li.LineItemReference.WorkStationID = lineItem.Element(ns + "WorkStationID").Value;
            }

            if (lineItem.Element(ns + "SequenceNumber") != null)
            {
                // SequenceNumber is kept as text. The two line-number fields below are parsed as
                // integers.
                li.LineItemReference.SequenceNumber = lineItem.Element(ns + "SequenceNumber").Value;
            }

            if (lineItem.Element(ns + "LineItemSequenceNumber") != null)
            {
                // int.Parse throws on text that is not a whole number, such as "2.0".
                li.LineItemReference.LineItemSequenceNumber = int.Parse(lineItem.Element(ns + "LineItemSequenceNumber").Value);
            }

            if (lineItem.Element(ns + "CustomerOrderId") != null)
            {
                // The CustomerOrderId element is stored in the CustomerOrderNumber property.
                li.LineItemReference.CustomerOrderNumber = lineItem.Element(ns + "CustomerOrderId").Value;
            }

            if (lineItem.Element(ns + "CustomerOrderLine") != null)
            {
                li.LineItemReference.CustomerOrderLine = int.Parse(lineItem.Element(ns + "CustomerOrderLine").Value);
            }
        }

        /// <summary>
        /// Reads StructuredNote_LineItem children from the line item's StructuredNotes_LineItem
        /// container.
        /// </summary>
        private static void AddStructuredLineNotes(LineInfo li, XContainer lineItem, XNamespace ns)
        {
            var structuredNotesElement = lineItem.Element(ns + "StructuredNotes_LineItem");

            // With no container, StructuredNoteLineItems keeps whatever value it had.
            if (structuredNotesElement == null)
            {
                return;
            }

            var structuredNoteElements = structuredNotesElement.Elements(ns + "StructuredNote_LineItem");
            // An empty container yields an empty list here, not null.
            li.StructuredNoteLineItems = helper.CommonHelper.ParseStructuredNotes(structuredNoteElements);
        }
    }
}
