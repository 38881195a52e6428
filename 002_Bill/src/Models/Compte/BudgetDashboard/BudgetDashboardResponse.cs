/*
 * Budget dashboard reply. It carries a configuration of filters and index labels, plus the current
 * category, its parent and its children as BudgetData lines. ChildBudgetLines here is the top
 * level; each child can hold deeper sub-lines of its own.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Bill.Models.Compte.BudgetDashboard
{
    public class BudgetDashboardResponse
    {
        [JsonProperty("CONFIGURATION")]
        public Configuration Configuration { get; set; }
        [JsonProperty("CATEGORIES_ENFANT")]
        public List<BudgetData> ChildBudgetLines { get; set; }
        [JsonProperty("CATEGORIE_COURANT")]
        public BudgetData CategorieCourante { get; set; }
        [JsonProperty("CATEGORIE_PARENT")]
        public BudgetData CategorieParent { get; set; }
    }

    public class Configuration
    {
        [JsonProperty("LISTE_CARACTERISTIQUE")]
        public List<BudgetFilter> ListeCaracteristique { get; set; }
        [JsonProperty("LISTE_INDEX")]
        public List<string> Index { get; set; }
    }
}
