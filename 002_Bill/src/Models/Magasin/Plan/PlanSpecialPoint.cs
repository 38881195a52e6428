/*
 * Special point on a plan with category and type strings, and its details in the nested POI
 * object.
 */
namespace Bill.Models.Magasin.Plan
{
    using Newtonsoft.Json;

    public class PlanSpecialPoint
    {
        [JsonProperty("CATEGORIE")]
        public string Categorie { get; set; }

        [JsonProperty("TYPE")]
        public string Type { get; set; }

        [JsonProperty("POI")]
        public PlanSpecialPointInfos PlanSpecialPointInfos { get; set; }
    }
}
