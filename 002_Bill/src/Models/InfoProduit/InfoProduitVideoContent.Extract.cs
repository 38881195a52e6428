/*
 * Adds a summary, a playable flag and an excerpt URL to InfoProduitVideoContent. HasResume is true
 * only for a non-empty Resume, and a missing AVEC_EXTRAIT leaves IsPLayable false.
 */
using Newtonsoft.Json;

namespace Bill.Models.InfoProduit
{
    public partial class InfoProduitVideoContent
    {
        [JsonProperty("RESUME")]
        public string Resume { get; set; }

        [JsonIgnore]
        public bool HasResume { get { return !string.IsNullOrEmpty(Resume); } }

        [JsonProperty("AVEC_EXTRAIT")]
        public bool IsPLayable { get; set; }

        [JsonProperty("URL_EXTRAIT")]
        public string Url { get; set; }
    }

}
