/*
 * Store record with its numbers, names, active state and an optional web-shop flag.
 */
namespace SurveillanceService.Contract.StoreApi
{
    public class StoreInfo
    {
        /// <summary>
        /// Id, LocalStoreNo, ExternalStoreNo and IsWebShop may be null; StoreNo always has a value.
        /// </summary>
        public int? Id { get; set; }

        public int StoreNo { get; set; }
        public int? LocalStoreNo { get; set; }
        public int? ExternalStoreNo { get; set; }
        public string? Name { get; set; }
        public string? ExternalName { get; set; }
        public bool IsActive { get; set; }

        public bool? IsWebShop { get; set; }
    }
}
