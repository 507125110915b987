/*
 * Identifies a point-of-sale unit by store and POS number, both marked required, with optional
 * name and group.
 */
using System.ComponentModel.DataAnnotations;

namespace SurveillanceService.Contract.Common
{
    public class PosUnit
    {
        [Required] public int StoreNumber { get; set; }
        [Required] public int PosNumber { get; set; }
        public string PosName { get; set; }
        public string GroupName { get; set; }
    }
}
