/*
 * One payment on a POS receipt: the tender used, the pay terminal kind and the amount.
 */
using System.Text.Json.Serialization;

namespace SurveillanceService.Contract.POS;
public class PaymentInfo
{
    public TenderType TenderType { get; set; }
    public PayTerminalType PayTerminalType { get; set; }
    public decimal Amount { get; set; }
}
