/*
 * Holds a list of communication channel types, created empty so callers can add to it straight
 * away.
 */
using System.Collections.Generic;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    public class CommunicationChannelInfo
    {
        public CommunicationChannelInfo()
        {
            CommunicationChannels = new List<CommunicationChannelType>();
        }

        /// <summary>
        /// The public setter can replace this list, even with null.
        /// </summary>
        public List<CommunicationChannelType> CommunicationChannels { get; set; }
    }
}
