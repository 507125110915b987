namespace SelfServiceMonitorBackend.Contracts.SalesHistoryApi
{
   /// <summary>
   /// One article line of a receipt in the sales history.
   /// </summary>
   public class ArticleInfo
   {
      public string Text { get; set; }
      public decimal Quantity { get; set; }
      public UnitOfMeasure UnitOfMeasure { get; set; }
      public decimal UnitPrice { get; set; }
      public decimal Total { get; set; }
   }
}
