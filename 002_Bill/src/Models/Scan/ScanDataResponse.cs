using Newtonsoft.Json;

namespace Bill.Models.Scan
{
    /// <summary>
    /// What a scanned code is: Type names the result (a product sheet, a message…), Value holds
    /// it as raw JSON.
    /// </summary>
    public class ScanDataResponse
    {
        [JsonProperty(PropertyName = "TYPE")]
        public string Type { get; set; }

        [JsonProperty(PropertyName = "VALEUR")]
        public object Value { get; set; }
    }
}
