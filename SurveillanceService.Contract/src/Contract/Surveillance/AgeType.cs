namespace SurveillanceService.Contract.Surveillance
{
    /// <summary>
    /// AgeNoDoubtAccepted is the only member, so it is also the default value 0.
    /// </summary>
    public enum AgeType
    {
        /// <summary>
        /// In Norway the age control (in Norway: "Aldersjekk") when the age limit is 18 or 20 years of age and is used when answering "yes" to "No Doubt"
        /// </summary>
        AgeNoDoubtAccepted
    }
}
