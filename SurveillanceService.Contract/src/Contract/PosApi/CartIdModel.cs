/*
 * Obsolete cart operation that carries only a cart id, implementing ICartOperation.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace SurveillanceService.Contract.PosApi
{
    [Obsolete("No longer in use, will be removed in future ")]
    public class CartIdModel : ICartOperation
    {
        public string CartId { get; set; }
    }
}
