/*
 * Wrapper for the JSON ARTICLES array of promotional articles.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Bill.Models.MaSelection
{
    public class ArticlesPromo
    {
        [JsonProperty("ARTICLES")]
        public List<ArticlePromo> Articles { get; set; }
    }
}
