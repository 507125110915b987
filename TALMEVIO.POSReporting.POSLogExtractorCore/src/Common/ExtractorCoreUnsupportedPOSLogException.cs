/*
 * Exception type that only passes a caller-supplied message on to the base Exception.
 */
using System;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Common
{
    public class ExtractorCoreUnsupportedPOSLogException : Exception
    {
        public ExtractorCoreUnsupportedPOSLogException(string message) : base(message)
        {

        }
    }
}
