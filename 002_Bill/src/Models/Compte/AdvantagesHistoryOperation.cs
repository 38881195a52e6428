/*
 * One period of advantages history as sent by the server: start date, end date and its movements.
 * The fields match the arguments of the AdvantagesHistoryGroup constructor, which also handles a
 * null Movements list.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Bill.Models.Compte
{
    public class AdvantagesHistoryOperation
    {
        [JsonProperty(PropertyName = "DATE_DEBUT_PERIODE")]
        public DateTime StartDate { get; set; }

        [JsonProperty(PropertyName = "DATE_FIN_PERIODE")]
        public DateTime EndDate { get; set; }

        [JsonProperty(PropertyName = "MOUVEMENTS")]
        public List<AdvantagesHistoryOperationMove> Movements { get; set; }
    }
}
