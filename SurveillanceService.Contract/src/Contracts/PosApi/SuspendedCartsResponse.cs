/*
 * Obsolete response listing suspended carts, each summarised by its cart id with revision, tags,
 * reference code, operator, subtotal and creation time.
 */
using System;
using System.Collections.Generic;

namespace SurveillanceService.Contracts.PosApi
{
    [Obsolete("No longer in use, will be removed in future ")]
    public class SuspendedCartsResponse
    {
        /// <summary>
        /// Starts as an empty list, so readers get an empty list rather than null unless it is
        /// reassigned.
        /// </summary>
        public List<SuspendedCartSummary> SuspendedCarts { get; set; } = new List<SuspendedCartSummary>();
    }

    [Obsolete("No longer in use, will be removed in future ")]
    public class SuspendedCartSummary
    {
        public CartIdentificator CartId { get; set; }
        public string Tags { get; set; }
        public string ReferenceCode { get; set; }
        public string OperatorId { get; set; }
        public decimal Subtotal { get; set; }
        public DateTime Created { get; set; }
    }
}
