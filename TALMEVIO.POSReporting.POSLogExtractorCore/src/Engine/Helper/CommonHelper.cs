/*
 * Turns sequences of XML elements into lists of StructuredNoteLineItem and FunctionAuthorization
 * objects. Both methods read unqualified attributes. They skip an attribute that is missing or
 * cannot be parsed and leave that property at its default. A null input gives an empty list, and
 * every element still produces one entry.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine.helper
{
    public static class CommonHelper
    {
        public static List<StructuredNoteLineItem> ParseStructuredNotes(IEnumerable<XElement> elements)
        {
            var result = new List<StructuredNoteLineItem>();
            // A null sequence gives an empty list rather than null, so callers can enumerate the
            // result directly.
            if (elements == null)
            {
                return result;
            }

            foreach (var element in elements)
            {
                var structuredNoteLineItem = new StructuredNoteLineItem();

                // Key stays unset when the attribute is missing. The note is still added to the
                // list.
                var xaKey = element.Attribute("Key");
                if (xaKey != null)
                {
                    structuredNoteLineItem.Key = xaKey.Value;
                }

                var xaShowToCashier = element.Attribute("ShowToCashier");
                if (xaShowToCashier != null)
                {
                    // Only text that bool.TryParse accepts sets the flag. Example: "True" gives
                    // true, while "yes" leaves ShowToCashier at its default.
                    if (bool.TryParse(xaShowToCashier.Value, out var showToCashier))
                    {
                        structuredNoteLineItem.ShowToCashier = showToCashier;
                    }
                }

                // Value is the concatenated text of the element and all its descendants.
                structuredNoteLineItem.Value = element.Value;

                result.Add(structuredNoteLineItem);
            }

            return result;
        }

        public static List<FunctionAuthorization> ParseFunctionAuthorizations(IEnumerable<XElement> elements)
        {
            var result = new List<FunctionAuthorization>();
            if (elements == null)
            {
                return result;
            }

            // One FunctionAuthorization per element, in input order. Each optional attribute below
            // is read into the same xaFunction variable in turn.
            foreach (var element in elements)
            {
                var functionAuthorization = new FunctionAuthorization();

                var xaFunction = element.Attribute("Function");
                if (xaFunction != null)
                {
                    functionAuthorization.Function = xaFunction.Value;
                }

                xaFunction = element.Attribute("OperatorId");
                if (xaFunction != null)
                {
                    functionAuthorization.OperatorId = xaFunction.Value;
                }

                xaFunction = element.Attribute("AuthorizationDatetime");
                if (xaFunction != null)
                {
                    // DateTime.TryParse uses the current culture. Text it rejects leaves
                    // AuthorizationDatetime at its default instead of throwing.
                    if (DateTime.TryParse(xaFunction.Value, out DateTime authDateTime))
                    {
                        functionAuthorization.AuthorizationDatetime = authDateTime;
                    }
                }

                xaFunction = element.Attribute("LineItemSequenceNumber");
                if (xaFunction != null)
                {
                    // Example: "3" gives 3. "3.0" or an empty string leaves LineItemSequenceNumber
                    // unchanged.
                    if (int.TryParse(xaFunction.Value, out int lineItemSequenceNumber))
                    {
                        functionAuthorization.LineItemSequenceNumber = lineItemSequenceNumber;
                    }
                }

                result.Add(functionAuthorization);
            }

            return result;
        }
    }
}
