/*
 * Featured-product article read from JSON. It adds a photo id and a description to the article
 * fields it shares through MaSelectionArticleBase.
 */
using Newtonsoft.Json;
using Bill.Extensions;
using Xamarin.Forms;
using System.Timers;

namespace Bill.Models.MaSelection
{
    public class ArticlePhare : MaSelectionArticleBase
    {
        [JsonProperty("iIdPhoto")]
        public int IdPhoto { get; set; }

        [JsonProperty("DESCRIPTION")]
        public string Description { get; set; }
    }
}
