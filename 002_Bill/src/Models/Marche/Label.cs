/*
 * Product label with an id, a name, a description text and a logo URL, as listed on a Produit.
 */
using Newtonsoft.Json;


namespace Bill.Models.Marche
{
    public class Label
    {
        [JsonProperty("ID_LABEL")]
        public int LabelId { get; set; }

        [JsonProperty("LIBELLE")]
        public string LabelName { get; set; }

        [JsonProperty("DESCRIPTION")]
        public string LabelText { get; set; }

        [JsonProperty("URL_LOGO")]
        public string ImgURL { get; set; }
    }
}
