using Bill.Models.InfoProduit;
using Bill.Services.Http;
using Newtonsoft.Json;

namespace Bill.Models.Scan
{
    /// <summary>
    /// A scanned code sent for analysis, with its barcode format, add-on and the screen it came from.
    /// </summary>
    public class ScanPayload : GenericPayload
    {
        [JsonProperty(PropertyName = "CODE")]
        public string Code { get; set; }

        [JsonProperty(PropertyName = "TYPE")]
        public string Type { get; set; }

        [JsonProperty(PropertyName = "ADDON")]
        public string Addon { get; set; }

        [JsonProperty(PropertyName = "ORIGINE")]
        public InfoProduitTagOrigin Origin { get; set; }
    }
}
