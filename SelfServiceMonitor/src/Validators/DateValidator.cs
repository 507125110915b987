/*
 * A FluentValidation property validator that passes only strings that DateUtils can parse as a
 * date. It reports the error message given to its constructor.
 */
using FluentValidation.Validators;
using SelfServiceMonitor.Utils;

namespace SelfServiceMonitor.Validators
{
    public class DateValidator : PropertyValidator
    {
        public DateValidator(string errorMessage) : base(errorMessage)
        {

        }

        protected override bool IsValid(PropertyValidatorContext context)
        {
            // Null and non-string values fail validation rather than throw.
            if (context.PropertyValue == null || !(context.PropertyValue is string))
            {
                return false;
            }

            return DateUtils.TryParseStringToDate(context.PropertyValue as string, out _);
        }
    }
}
