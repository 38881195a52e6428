/*
 * Offer category from the JSON with a name, an id, products, and image and icon URLs. It uses the
 * same first three JSON and property names as Categorie but does not inherit from it.
 */
using Bill.Models.Home;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Bill.Models.Marche
{
    public class Offre
    {
        public Offre()
        {
        }

        [JsonProperty("CATEGORIE")]
        public string CategorieName { get; set; }

        [JsonProperty("ID")]
        public int CategorieId { get; set; }

        [JsonProperty("PRODUITS")]
        public IList<Produit> CategorieProducts { get; set; }

        [JsonProperty("URL_IMAGE")]
        public string UrlPicture { get; set; }

        [JsonProperty("URL_ICONE")]
        public string UrlIcone { get; set; }
    }
}
