/*
 * Request payload sending ID_FILE and ID_TYPE_RDV, the same pair RayonFileAttente exposes as
 * IdFile and IdType.
 */
using Bill.Services.Http;
using Newtonsoft.Json;

namespace Bill.Models.FileAttente
{
    public class ReserveTicketPayload : GenericPayload
    {
        [JsonProperty("ID_FILE")]
        public string IdFile { get; set; }

        [JsonProperty("ID_TYPE_RDV")]
        public string IdType { get; set; }
    }
}
