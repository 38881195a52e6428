/*
 * Request body for the budget dashboard: the chosen filter id and the category id. Both are ints
 * that stay zero if unset.
 */
using Bill.Services.Http;
using Newtonsoft.Json;

namespace Bill.Models.Compte.BudgetDashboard
{
    public class BudgetDashbordPayload : GenericPayload
    {
        [JsonProperty(PropertyName = "ID_CARACTERISTIQUE")]
        public int IdFilter { get; set; }
        [JsonProperty(PropertyName = "ID_CATEGORIE")]
        public int ParentCategoryId { get; set; }
    }
}
