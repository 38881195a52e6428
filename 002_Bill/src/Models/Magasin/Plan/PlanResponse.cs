/*
 * Plan reply holding the list of sales spaces, read from ESPACES_VENTES.
 */
namespace Bill.Models.Magasin.Plan
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    public class PlanResponse
    {
        [JsonProperty("ESPACES_VENTES")]
        public List<PlanSelectionItem> Items { get; set; }
    }
}
