/*
 * One floor of a store plan: its label, default flag, landscape dimensions, checkout rotation,
 * images per zoom level and landmark categories.
 */
namespace Bill.Models.Magasin.Plan
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    public class PlanFloor
    {
        [JsonProperty("ETAGE")]
        public string Floor { get; set; }
        [JsonProperty("DEFAUT")]
        public bool IsDefault { get; set; }
        [JsonProperty("DIMENSIONS")]
        public PlanDimension Dimensions { get; set; }
        /// <summary>
        /// Kept as raw text from ROTATION_CAISSE; nothing here parses it.
        /// </summary>
        [JsonProperty("ROTATION_CAISSE")]
        public string RotationCaisse { get; set; }
        [JsonProperty("PLANS")]
        public List<PlanImage> PlanImages { get; set; }
        [JsonProperty("CATEGORIES_REPERES")]
        public List<PlanCategoriesRepere> Categories { get; set; }
    }
}
