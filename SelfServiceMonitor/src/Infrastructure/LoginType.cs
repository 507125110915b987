/*
 * Offers two ways to log in: by email or as a cashier.
 */
namespace SelfServiceMonitor.Infrastructure
{
    public enum LoginType
    {
        Email,
        Cashier
    }
}
