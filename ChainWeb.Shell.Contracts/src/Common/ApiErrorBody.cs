/*
 * Carries a single message string as the body of an API error.
 */
namespace ChainWeb.Shell.Contracts.Common
{
    public class ApiErrorBody
    {
        public string Message { get; set; }
    }
}
