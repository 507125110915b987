/*
 * Flight and boarding-pass data, with every property marked Required for DataAnnotations
 * validation.
 */
using System.ComponentModel.DataAnnotations;

namespace SurveillanceService.Contract.POS
{
    public class BoardingPassAndFlightInfo
    {
        [Required]
        public string FlightId { get; set; }
        [Required]
        public string Destination { get; set; }
        [Required]
        public string FiCode { get; set; }
        /// <summary>
        /// Required never rejects this int, since 0 is still a value.
        /// </summary>
        [Required]
        public int BoardingPassCount { get; set; }
        [Required]
        public string? Origin { get; set; }
    }
}
