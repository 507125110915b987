/*
 * Declares storage of Shipment records: save, list, delete, validity and existence checks, and
 * three CreateIfNotExists overloads that take a file name, UTC created, expiry and postpone times,
 * a log type and a customer id.
 */
using System;
using System.Collections.Generic;

namespace TALMEVIO.AppBlocks.Logging.Shipping
{
    public interface IShipmentRepository
    {
        void Save(Shipment shipment);
        IEnumerable<Shipment> GetAll();
        void Delete(Shipment shipment);

        bool IsValid(Shipment shipment);
        bool Exists(string shipmentId);

        void CreateIfNotExists(string filename, DateTime createdUtc, DateTime expiryUtc, DateTime postponeUntilUtc,
            string logType, string talmevioCustomerId);

        /// <summary>
        /// This overload returns a bool and hands back the local shipment id through the out
        /// parameter.
        /// </summary>
        bool CreateIfNotExists(string filename, DateTime createdUtc, DateTime expiryUtc, DateTime postponeUntilUtc,
            string logType, string talmevioCustomerId, out string localShipmentId);

        /// <summary>
        /// Adds a maximum payload size in megabytes.
        /// </summary>
        bool CreateIfNotExists(string filename, DateTime createdUtc, DateTime expiryUtc,DateTime postponeUntilUtc,
            string logType, string talmevioCustomerId, int maxPayloadSizeInMb, out string localShipmentId);
    }
}
