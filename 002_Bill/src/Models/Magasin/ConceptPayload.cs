/*
 * Request body that adds the numeric store concept id to the shared payload fields.
 */
using Bill.Services.Http;
using Newtonsoft.Json;

namespace Bill.Models.Magasin
{
    public class ConceptPayload : GenericPayload
    {
        [JsonProperty(PropertyName = "ID_CONCEPT_MAGASIN")]
        public int IdConcept { get; set; }
    }
}
