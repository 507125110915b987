/*
 * A bonus account's id and balance, checked by Receipt.HasRemainingBonus.
 */
namespace SelfServiceMonitor.Models.PosApi
{
    public class Bonus
    {
        public string BonusId { get; set; }
        public decimal Balance { get; set; }
    }
}
