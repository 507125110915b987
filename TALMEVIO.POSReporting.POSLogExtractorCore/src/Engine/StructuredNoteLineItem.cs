namespace TALMEVIO.POSReporting.POSLogExtractorCore.Engine
{
    public class StructuredNoteLineItem
    {
        /// <summary>
        /// Key and Value start empty instead of null, so a note can be shown without null checks,
        /// and it stays hidden from the cashier until ShowToCashier is set.
        /// </summary>
        public StructuredNoteLineItem()
        {
            Key = string.Empty;
            Value = string.Empty;
            ShowToCashier = false;
        }

        /// <summary>
        /// Label to show before the Value
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Value to show after the Key(Label)
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Whether the Key value should be shown on Screen and on Receipt. Default false
        /// </summary>
        public bool ShowToCashier { get; set; }
    }
}
