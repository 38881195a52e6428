/*
 * Response with a ticket id, its queue id, remaining minutes and a TicketStatus. These use the
 * same keys TicketFileAttente reads for those fields.
 */
using Newtonsoft.Json;

namespace Bill.Models.FileAttente
{
    public class ReserveTicketResponse
    {
        [JsonProperty("ID")]
        public string Id { get; set; }

        [JsonProperty("ID_FILE")]
        public string IdFile { get; set; }

        [JsonProperty("NB_MINUTES_RESTANTES")]
        public int RemainingMinutes { get; set; }

        [JsonProperty("STATUT")]
        public TicketStatus Status { get; set; }
    }
}
