namespace TALMEVIO.AppBlocks.Logging.Shipping
{
    public interface ITelemetryServer
    {

        /// <summary>
        /// Upload local shipment files to the telemetry server.
        /// All .meta.data & .zipped files are uploaded.
        /// </summary>
        /// <param name="appKey">A key identifying this device.</param>
        /// <param name="shipmentId">Id of the local shipment.</param>
        /// <param name="files">The local files related to the shipment.</param>
        void UploadShipment(string appKey, string shipmentId, params string[] files);


        /// <summary>
        /// Takes the same appKey and shipmentId pair as UploadShipment, so a shipment can be looked
        /// up before it is sent again.
        /// </summary>
        bool ExistsOnServer(string appKey, string shipmentId);

    }
}
