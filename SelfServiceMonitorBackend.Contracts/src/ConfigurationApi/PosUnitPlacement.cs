/*
 * Places one POS unit at a row and column within a named group.
 */
namespace SelfServiceMonitorBackend.Contracts.ConfigurationApi
{
   public class PosUnitPlacement
   {
      public string Group { get; set; }
      public int Row { get; set; }
      public int Column { get; set; }
   }
}
