/*
 * Maps a unit name given as text to the contract's UnitOfMeasure enum, ignoring case.
 */
using System;
using SurveillanceService.Contract.Common;

namespace SelfServiceMonitor.Infrastructure
{
    public static class UnitOfMeasureMapper
    {
        public static UnitOfMeasure Map(string unitOfMeasure)
        {
            // Lower-casing with the invariant culture makes "KILOGRAM" map to Kilogram. Any
            // unrecognised name, including an empty string, falls back to Piece, while a null
            // input throws at ToLowerInvariant.
            return unitOfMeasure.ToLowerInvariant() switch
            {
                "piece" => UnitOfMeasure.Piece,
                "kilogram" => UnitOfMeasure.Kilogram,
                "gram" => UnitOfMeasure.Gram,
                "hour" => UnitOfMeasure.Hour,
                "liter" => UnitOfMeasure.Liter,
                "meter" => UnitOfMeasure.Meter,
                "meter2" => UnitOfMeasure.Meter2,
                _ => UnitOfMeasure.Piece,
            };
        }
    }
}
