namespace VelraDor.Model
{
    /// <summary>
    /// A payment card of the wallet, as the platform describes it.
    /// </summary>
    public class PayMethod
    {
        public string PayMethodRef { get; set; }
        public string Label { get; set; }
        public string MaskedAccountNumber { get; set; }
        /// <summary>Month and year, "MMyy".</summary>
        public string expirationDate { get; set; }
        public bool IsDefault { get; set; }
    }
}
