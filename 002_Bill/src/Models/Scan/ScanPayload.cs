using Bill.Models.InfoProduit;
using Bill.Services.Http;

namespace Bill.Models.Scan
{
    /// <summary>
    /// A scanned code sent for analysis, with its barcode format, add-on and the screen it came from.
    /// </summary>
    public class ScanPayload : GenericPayload
    {
        public string Code { get; set; }

        public string Type { get; set; }

        public string Addon { get; set; }

        public InfoProduitTagOrigin Origin { get; set; }
    }
}
