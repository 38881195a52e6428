namespace Bill.Models.Tickets
{
    /// <summary>
    /// A bill made from a receipt; its copy can be asked when the store offers it.
    /// </summary>
    public class FactureSimple
    {
        public string BillNumber { get; set; }

        public string BillStoreId { get; set; }

        public bool BillCopyAvailable { get; set; }
    }
}
