/*
 * Root of the selection response, holding the promotional articles and the featured-products block
 * as two separate JSON objects.
 */
using Bill.Data;
using Newtonsoft.Json;

namespace Bill.Models.MaSelection
{
    public class MaSelectionInfo
    {
        #region properties

        [JsonProperty("ARTICLES_PROMO")]
        public ArticlesPromo ArticlesPromo { get; set; }

        [JsonProperty("PRODUITS_PHARES")]
        public ProduitsPhares ProduitsPhares { get; set; }

        #endregion
    }
}
