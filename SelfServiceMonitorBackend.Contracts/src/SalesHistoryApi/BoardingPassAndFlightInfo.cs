/*
 * Holds flight details for a receipt: flight id, origin, destination, FiCode, and boarding pass
 * count.
 */
namespace SelfServiceMonitorBackend.Contracts.SalesHistoryApi
{
   public class BoardingPassAndFlightInfo
   {
      public string FlightId { get; set; }
      public string Destination { get; set; }
      public string Origin { get; set; }
      public string FiCode { get; set; }
      public int BoardingPassCount { get; set; }
   }
}
