using System;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Common
{
    /// <summary>
    /// Extractor core failure; the underlying exception is always kept as the inner exception.
    /// </summary>
    public class ExtractorCoreException : Exception
    {
        public ExtractorCoreException(string message, Exception innerException) : base(message, innerException)
        { }
    }
}
