/*
 * FluentValidation helpers that turn a string property into a nullable number, so that later rules
 * in the chain validate the parsed value.
 */
using FluentValidation;

namespace SelfServiceMonitor.Infrastructure
{
    public static class ValidationExtensions 
    {
        public static IRuleBuilder<T, int?> TransformToInt<T>(this IRuleBuilderInitial<T, string> ruleBuilder)
        {
            return ruleBuilder.Transform(value =>
            {
                // int.TryParse uses the current culture. Text that fails to parse, such as "12a"
                // or null, becomes null, so later rules see null rather than an exception.
                var isParsed = int.TryParse(value, out var result);

                return isParsed ? result : (int?)null;
            });
        }

        public static IRuleBuilder<T, decimal?> TransformToDecimal<T>(this IRuleBuilderInitial<T, string> ruleBuilder)
        {
            return ruleBuilder.Transform(value =>
            {
                // Same pattern for decimals, where the culture decides whether "1,5" or "1.5"
                // parses.
                var isParsed = decimal.TryParse(value, out var result);

                return isParsed ? result : (decimal?)null;
            });
        }
    }
}
