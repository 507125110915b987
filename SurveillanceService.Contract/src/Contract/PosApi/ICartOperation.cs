/*
 * Obsolete contract for operations that identify their cart by a string id.
 */
using System;

namespace SurveillanceService.Contract.PosApi
{
    [Obsolete("No longer in use, will be removed in future ")]
    public interface ICartOperation
    {
        string CartId { get; set; }
    }
}
