/*
 * Wraps a SignalR target name with its call arguments; both are fixed when the object is built.
 */
using System.ComponentModel.DataAnnotations;

namespace SurveillanceService.Contract.SignalR
{
    public class SignalRMessageEnvelope
    {
        /// <summary>
        /// params lets callers list the arguments directly; with none, Arguments is an empty array.
        /// </summary>
        public SignalRMessageEnvelope(string target, params object[] arguments)
        {
            Target = target;
            Arguments = arguments;
        }

        [Required]
        public string Target { get; }

        [Required]
        public object[] Arguments { get; }
    }
}
