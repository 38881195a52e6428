/*
 * Market page payload with the offer and advice lists, flags that decide whether each tab is
 * shown, and the recipes page URL.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Bill.Models.Marche
{
    public class Marche
    {
        public Marche()
        {
        }

        [JsonProperty("OFFRES")]
        public IList<Offre> Offers { get; set; }

        [JsonProperty("CONSEILS")]
        public IList<Conseil> Advice { get; set; }

        /// <summary>
        /// Tab visibility comes straight from the JSON booleans, and a missing flag reads as false.
        /// </summary>
        [JsonProperty("AFFICHAGE_ONGLET_OFFRES")]
        public bool ShowOffersTab { get; set; }

        [JsonProperty("AFFICHAGE_ONGLET_CONSEILS")]
        public bool ShowAdviceTab { get; set; }

        [JsonProperty("AFFICHAGE_ONGLET_RECETTES")]
        public bool ShowRecipeTab { get; set; }

        [JsonProperty("URL_RECETTES")]
        public string RecipesPageURL { get; set; }

        [JsonProperty("CR")]
        public int CR { get; set; }
    }
}
