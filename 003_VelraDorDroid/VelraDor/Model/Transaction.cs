namespace VelraDor.Model
{
    /// <summary>
    /// A payment of the wallet's history. The amount is in cents.
    /// </summary>
    public class Transaction
    {
        public string Date { get; set; }
        public int Amount { get; set; }
        public string StoreName { get; set; }
    }
}
