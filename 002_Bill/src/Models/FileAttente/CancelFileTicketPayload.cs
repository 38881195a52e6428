/*
 * Request payload carrying a single ticket id under the key ID.
 */
using Bill.Services.Http;
using Newtonsoft.Json;

namespace Bill.Models.FileAttente
{
    public class CancelFileTicketPayload : GenericPayload
    {
        [JsonProperty("ID")]
        public string IdTicket { get; set; }
    }
}
