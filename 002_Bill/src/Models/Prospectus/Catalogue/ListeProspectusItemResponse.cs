using Newtonsoft.Json;

namespace Bill.Models.Prospectus.Catalogue
{
    /// <summary>
    /// A leaflet of the store's list: cover, title, validity text, and the page speed its reader
    /// asks for.
    /// </summary>
    public class ListeProspectusItemResponse
    {
        [JsonProperty(PropertyName = "ID")]
        public long Id { get; set; }

        [JsonProperty(PropertyName = "VITESSE")]
        public int Vitesse { get; set; }

        [JsonProperty(PropertyName = "TITRE")]
        public string Titre { get; set; }

        [JsonProperty(PropertyName = "VALIDITE")]
        public string Validite { get; set; }

        [JsonProperty(PropertyName = "URL_COUVERTURE")]
        public string UrlCouverture { get; set; }
    }
}
