/*
 * Describes one receipt with its cart id, totals, member number, optional flight info, items and
 * payments.
 */
using System.Collections.Generic;

namespace SelfServiceMonitorBackend.Contracts.SalesHistoryApi
{
   public class PosReceipt
   {
      /// <summary>
      /// The only constructor takes the cart id, so there is no parameterless way to create a
      /// receipt.
      /// </summary>
      public PosReceipt(string cartId)
      {
         CartId = cartId;
      }

      public string CartId { get; set; }
      public int SequenceNumber { get; set; }
      public string MemberNumber { get; set; }
      public decimal TotalAmount { get; set; }
      public BoardingPassAndFlightInfo BoardingPassAndFlightInfo { get; set; }
      public List<ArticleInfo> Items { get; set; }
      public List<PaymentInfo> Payments { get; set; }
      public bool? IsSealingRequired { get; set; }
   }
}
