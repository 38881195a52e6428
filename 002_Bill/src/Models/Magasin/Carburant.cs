/*
 * Fuel entry whose title, price and colour all arrive from JSON as strings.
 */
namespace Bill.Models.Magasin
{
    using Xamarin.Forms;
    using Newtonsoft.Json;


    public class Carburant
    {
        [JsonProperty(PropertyName = "TITRE")]
        public string Titre { get; set; }

        [JsonProperty(PropertyName = "PRIX")]
        public string Prix { get; set; }

        [JsonProperty(PropertyName = "COULEUR")]
        public string ColorStr { get; set; }

        /// <summary>
        /// Converts ColorStr through Color.FromHex on each read, so no parsed value is cached.
        /// </summary>
        public Color Color { get { return Color.FromHex(ColorStr); } }
    }
}
