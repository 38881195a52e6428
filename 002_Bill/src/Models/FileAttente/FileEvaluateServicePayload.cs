/*
 * Request payload adding a free-text AVIS and an integer NOTE to the base payload.
 */
using Bill.Services.Http;
using Newtonsoft.Json;

namespace Bill.Models.FileAttente
{
    public class FileEvaluateServicePayload : GenericPayload
    {
        [JsonProperty("AVIS")]
        public string Comment { get; set; }

        [JsonProperty("NOTE")]
        public int Note { get; set; }
    }
}
