/*
 * Immutable pair of an effect type and a decimal effect value, both fixed by the constructor and
 * exposed without setters.
 */
namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine.Infos
{
    public class BonusRewardPercent
    {
        public BonusRewardPercent(BonusRewardPercentEffect effectType, decimal effectValue)
        {
            EffectType = effectType;
            EffectValue = effectValue;
        }

        public BonusRewardPercentEffect EffectType { get; }

        public decimal EffectValue { get; }
    }
}
