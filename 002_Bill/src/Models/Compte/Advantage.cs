/*
 * One generosity entry read from JSON: a value kept as text, an integer type, and optional nested
 * entries. The type comes from TYPE_AVANTAGE or TYPE_MOUVEMENT, because the private setter of
 * IdMouvement writes into IdValue. Whichever key the payload carries therefore sets the same
 * property. Label maps the type to a localized text.
 */
using System.Collections.Generic;
using System.Linq;
using Bill.Data;
using Newtonsoft.Json;

namespace Bill.Models.Compte
{
    public class Advantage
    {
        [JsonProperty(PropertyName = "VALEUR")]
        public string Value { get; set; }

        [JsonProperty(PropertyName = "TYPE_AVANTAGE")]
        public int IdValue { get; set; }
        
        // TYPE_MOUVEMENT replaces TYPE_AVANTAGE for mouvements in "historique" (advantages history)
        [JsonProperty(PropertyName = "TYPE_MOUVEMENT")]
        private int IdMouvement { set => IdValue = value; }

        /// <summary>
        /// Has no JsonProperty mapping; AccountPersonalData.DetailsAdvantages sets it on the last
        /// element of the list.
        /// </summary>
        public bool IsLast { get; set; }

        public string Label
        {
            get
            {
                // Type 0 is the total and types 1 to 5 have their own resource texts. Any other
                // type gives an empty label.
                switch (IdValue)
                {
                    case 0:
                        return TextResources.Compte_Generosite_Total;

                    case 1:
                        return TextResources.Compte_Generosite_BonAchat;

                    case 2:
                        return TextResources.Compte_Generosite_BRI;

                    case 3:
                        return TextResources.Compte_Generosite_BonReduction;

                    case 4:
                        return TextResources.Compte_Generosite_TEL;

                    case 5:
                        return TextResources.Compte_Generosite_TELBonus;

                    default:
                        return string.Empty;
                }
            }
        }

        // "historique" (advantages history) + "grid" (advantages grid / details)
        [JsonProperty(PropertyName = "CUMUL_MOUVEMENTS_AVANTAGES")]
        public List<Advantage> SubAdvantages { get; set; }

        /// <summary>
        /// False for both a missing and an empty nested list, so callers need no null check.
        /// </summary>
        [JsonIgnore]
        public bool HasSubAdvantages => (SubAdvantages != null) && SubAdvantages.Any();
    }
}
