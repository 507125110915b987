using System;

namespace SurveillanceService.Contracts.PosApi
{
    /// <summary>
    /// ID names the cart, and Revision tells apart successive states of the same ID.
    /// </summary>
    [Obsolete("No longer in use, will be removed in future ")]
    public class CartIdentificator
    {
        /// <summary>
        /// The cart ID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// The revision number of the cart.
        /// </summary>
        public int Revision { get; set; }
    }
}
