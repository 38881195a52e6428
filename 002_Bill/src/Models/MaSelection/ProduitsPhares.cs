/*
 * Featured-products block with a title and an article list.
 */
using Bill.Data;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Bill.Models.MaSelection
{
    public class ProduitsPhares
    {
        [JsonProperty("Titre")]
        public string Titre { get; set; }

        [JsonProperty("ListeProduitPhare")]
        public List<ArticlePhare> Articles { get; set; }

        /// <summary>
        /// Read from the ADuContenu flag; nothing here derives it from Articles.
        /// </summary>
        [JsonProperty("ADuContenu")]
        public bool HasArticles { get; set; }

    }
}
