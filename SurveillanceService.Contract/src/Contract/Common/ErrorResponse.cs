/*
 * Carries an error message together with typed error data. The non-generic form fixes the data
 * type to object and sets an empty object and an empty message.
 */
using System.ComponentModel.DataAnnotations;

namespace SurveillanceService.Contract.Common
{
    public class ErrorResponse : ErrorResponse<object>
    {
        public ErrorResponse() : base(new object(), "")
        {

        }
    }

    public partial class ErrorResponse<T>
    {
        public ErrorResponse(T errorData, string message)
        {
            ErrorData = errorData;
            Message = message;
        }

        [Required] public string Message { get; set; }

        [Required] public T ErrorData { get; }

        /// <summary>
        /// Gives the runtime type name of the error data, or an empty string when the data is null.
        /// </summary>
        public string ErrorDataType => ErrorData?.GetType().ToString() ?? string.Empty;
    }
}
