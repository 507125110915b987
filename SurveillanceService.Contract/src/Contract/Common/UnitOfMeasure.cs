namespace SurveillanceService.Contract.Common
{
    /// <summary>
    /// Piece is 0, so an unset unit reads as Piece. Amounts may be fractional, as in the Liter and
    /// Gram examples.
    /// </summary>
    public enum UnitOfMeasure
    {
        /// <summary>
        /// E.g. NMBR = number
        /// </summary>
        Piece,
        Kilogram,
        /// <summary>
        /// E.g. an amount of 1,5 = 1 1/2 liter beer
        /// </summary>
        Liter,
        /// <summary>
        /// E.g. an amount of 5,05 = cheese with 5 grams and 50 mg. Unit = grams.
        /// </summary>
        Gram,
        Meter,
        Meter2,
        Hour
    }
}
