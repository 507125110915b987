/*
 * Holds shared string names: two group names and an app key.
 */
namespace SelfServiceMonitor.Utils
{
  static  class Constants
    {
      public static string ActionRequiredGroup = "ActionRequired";
      public static string ActiveGroup = "Active";
      public static string App = "app";
    }
}
