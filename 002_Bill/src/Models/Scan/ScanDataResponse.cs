namespace Bill.Models.Scan
{
    /// <summary>
    /// What a scanned code is: Type names the result (a product sheet, a message…), Value holds
    /// it as raw JSON.
    /// </summary>
    public class ScanDataResponse
    {
        public string Type { get; set; }

        public object Value { get; set; }
    }
}
