namespace TALMEVIO.AppBlocks.POSLogTypes
{
    // Used for calculated requantization of items.
    public interface IQuantity
    {
        /// <summary>
        /// Descriptions follow each member. The stated range is not enforced, because decimal holds
        /// far larger values.
        /// </summary>
        decimal Amount { get; set; } 
            
        // The weight or number of units associated with a retail item or transaction line item sales quantity.
        // The unit is specified by UnitOfMeasureCode.
        // Decimal in the range -999999999999999999.999 to 999999999999999999.999

        bool IsCalculated { get; set; }
        // True if quantity was calculated by the POS.False means quantity is unknown or set manually

        bool Manual { get; set; } // True if quantity is manually added by the user.

        /// <summary>
        /// Type and UnitOfMeasureCode are plain strings, so no enumeration is enforced here.
        /// </summary>
        string Type { get; set; }
        // enumeration value PLUItemUnitType.com.epson.pos.catalog.30 Type of quantity being recorded, such as number of units, volume, or weight.

        string UnitOfMeasureCode { get; set; }
        // enumeration value UnitofMeasureCodeTypes.com.epson.pos.catalog.50 The open standard code representing the unit by which the quantity in Amount is expressed.

        decimal Units { get; set; } // The number of units of measure per item.
    }
}
