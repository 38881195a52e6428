/*
 * Named category of plan landmarks, grouping a label with its PlanRepere list.
 */
namespace Bill.Models.Magasin.Plan
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    public class PlanCategoriesRepere
    {
        [JsonProperty("LIBELLE_CATEGORIE")]
        public string CategoryLabel { get; set; }

        [JsonProperty("REPERES")]
        public List<PlanRepere> Reperes { get; set; }
    }
}
