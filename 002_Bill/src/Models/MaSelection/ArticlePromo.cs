/*
 * Promotional article read from JSON. It adds a second-level category, three ordering levels and a
 * group label to the shared article fields.
 */
using Newtonsoft.Json;
using Bill.Extensions;
using Xamarin.Forms;
using System.Timers;

namespace Bill.Models.MaSelection
{
    public class ArticlePromo : MaSelectionArticleBase
    {
        [JsonProperty("CATEGORIE_NIV2")]
        public string CategorieNiv2 { get; set; }

        /// <summary>
        /// Order1 and Order2 also go into the group and subgroup keys built in Group and
        /// SousGroupBase.
        /// </summary>
        [JsonProperty("ORDRE_NIV1")]
        public int Order1 { get; set; }

        [JsonProperty("ORDRE_NIV2")]
        public int Order2 { get; set; }

        [JsonProperty("ORDRE_NIV3")]
        public int Order3 { get; set; }

        [JsonProperty("LIBELLE_GROUPE_CLE")]
        public string _libelleGroupCle { get; set; }
    }
}
