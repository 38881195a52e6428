/*
 * A single dated movement in the advantages history, with its amount kept as text. FormattedDate
 * and HasValue are computed for display and left out of JSON. HasValue is false for a null or
 * empty amount.
 */
using System;
using Bill.Extensions;
using Newtonsoft.Json;
using static Bill.Data.TextResources;

namespace Bill.Models.Compte
{
    public class AdvantagesHistoryOperationMove
    {
        [JsonProperty(PropertyName = "DATE")]
        public DateTime Date { get; set; }

        [JsonProperty(PropertyName = "VALEUR")]
        public string Amount { get; set; }

        [JsonIgnore]
        public string FormattedDate => Date.ToFormattedLongDate();

        [JsonIgnore]
        public bool HasValue => !string.IsNullOrEmpty(Amount);
    }
}
