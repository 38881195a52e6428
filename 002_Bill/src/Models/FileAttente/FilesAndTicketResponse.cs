/*
 * Response holding the ticket list, the queue list and the EVALUER flag. A missing list key leaves
 * that list null, not empty.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Bill.Models.FileAttente
{
    public class FilesAndTicketResponse
    {
        [JsonProperty("TICKETS")]
        public List<TicketFileAttente> TicketsFilleAttente { get; set; }

        [JsonProperty("FILES")]
        public List<RayonFileAttente> FileAttente { get; set; }

        [JsonProperty("EVALUER")]
        public bool EvaluationRequired { get; set; }
    }
}
