/*
 * Declares a fault shape carrying a message text and a Guid reference.
 */
using System;

namespace TALMEVIO.AppBlocks.WCF
{
    public interface IGenericServiceFault
    {
        string Message { get; set; }
        Guid FaultReference { get; set; }
    }
}
