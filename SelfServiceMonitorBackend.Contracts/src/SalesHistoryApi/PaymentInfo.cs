/*
 * Records one payment on a receipt: its payment type and amount.
 */
namespace SelfServiceMonitorBackend.Contracts.SalesHistoryApi
{
   public class PaymentInfo
   {
      public PaymentType PaymentType { get; set; }
      public decimal Amount { get; set; }
   }
}
