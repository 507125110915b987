using System;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Common
{
    /// <summary>
    /// Extractor core failure; an underlying exception, when there is one, is kept as the inner exception.
    /// </summary>
    public class ExtractorCoreException : Exception
    {
        public ExtractorCoreException(string message) : base(message)
        { }

        public ExtractorCoreException(string message, Exception innerException) : base(message, innerException)
        { }
    }
}
