/*
 * Names two environments: production and test.
 */
namespace SelfServiceMonitor.Infrastructure
{
    public enum Environment
    {
        Prod,
        Test
    }
}
