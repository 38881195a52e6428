/*
 * Product category from the JSON, with its name, numeric id, color string and the products it
 * contains.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Bill.Models.Marche
{
    public class Categorie
    {
        public Categorie()
        {
        }

        [JsonProperty("CATEGORIE")]
        public string CategorieName { get; set; }

        [JsonProperty("ID")]
        public int CategorieId { get; set; }

        [JsonProperty("COULEUR")]
        public string CategorieColor { get; set; }

        /// <summary>
        /// Null when the JSON has no PRODUITS key; no default list is created.
        /// </summary>
        [JsonProperty("PRODUITS")]
        public IList<Produit> CategorieProducts { get; set; }
    }
}
