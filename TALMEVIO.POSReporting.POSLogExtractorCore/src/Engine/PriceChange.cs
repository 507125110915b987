using System;
using System.Linq;

namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    /// <summary>
    /// Let's you know the from and to values after a price change occured
    /// </summary>
    public class PriceChange
    {
        /// <summary>
        /// Gets the original value
        /// </summary>
        public Money From { get; set; }

        /// <summary>
        /// Gets the new value
        /// </summary>
        public Money To { get; set; }

        /// <summary>
        /// Price/line change reason id in poslog (if postro)
        /// </summary>
        public int ReasonId { get; set; }

        /// <summary>
        /// Price/line change reason text in poslog (if postro)
        /// </summary>
        public string ReasonText { get; set; }

        /// <summary>
        /// Timestampt for when pricechange was made (if poslog if postro)
        /// </summary>
        public DateTimeOffset? Timestamp { get; set; }

        /// <summary>
        /// OperatorId for who changed the price
        /// </summary>
        public string OperatorId { get; set; }

        /// <summary>
        /// Base constructor. The other overloads chain to it so that From and To are always
        /// assigned. Both may be null, because no check is made.
        /// </summary>
        public PriceChange(Money from, Money to)
        {
            From = from;
            To = to;
        }

        /// <summary>
        /// A null timestamp is allowed and leaves Timestamp unset.
        /// </summary>
        public PriceChange(Money from, Money to, DateTimeOffset? timestamp)
            : this(from, to)
        {
            Timestamp = timestamp;
        }

        /// <summary>
        /// Chains only to the (from, to) overload, so Timestamp stays null with this overload.
        /// </summary>
        public PriceChange(Money from, Money to, int reasinId, string reasonText)
            : this(from, to)
        {
            ReasonId = reasinId;
            ReasonText = reasonText;
        }

        /// <summary>
        /// Chains through the timestamp overload and then adds the reason fields. OperatorId is
        /// left null.
        /// </summary>
        public PriceChange(Money from, Money to, DateTimeOffset? timestamp, int reasinId, string reasonText)
            : this(from, to, timestamp)
        {
            ReasonId = reasinId;
            ReasonText = reasonText;
        }

        /// <summary>
        /// Sets the operator but leaves ReasonId at 0 and ReasonText null.
        /// </summary>
        public PriceChange(Money from, Money to, DateTimeOffset? timestamp, string operatorId)
            : this(from, to, timestamp)
        {
            OperatorId = operatorId;
        }

        /// <summary>
        /// Chains through the reason overload, so every field is set. This is the only overload
        /// that fills all six values.
        /// </summary>
        public PriceChange(Money from, Money to, DateTimeOffset? timestamp, int reasinId, string reasonText, string operatorId)
            : this(from, to, timestamp, reasinId, reasonText)
        {
            OperatorId = operatorId;
        }
    }
}
