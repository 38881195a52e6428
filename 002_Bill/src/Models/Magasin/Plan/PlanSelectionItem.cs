/*
 * Selectable sales space on the plan: a label, its category names as a string array, and its
 * floors.
 */
namespace Bill.Models.Magasin.Plan
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    public class PlanSelectionItem
    {
        [JsonProperty("LIBELLE")]
        public string Libelle { get; set; }
        [JsonProperty("CATEGORIES")]
        public string[] Categories { get; set; }
        [JsonProperty("ETAGES")]
        public List<PlanFloor> Floors { get; set; }
    }
}
