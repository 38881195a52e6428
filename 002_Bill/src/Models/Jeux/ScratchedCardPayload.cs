/*
 * Extends GenericPayload with a NumberId string that Json.NET serializes as NO_VIGNETTE.
 */
using Bill.Services.Http;
using Newtonsoft.Json;

namespace Bill.Models.Jeux
{
    public class ScratchedCardPayload : GenericPayload
    {
        [JsonProperty( PropertyName = "NO_VIGNETTE" )]
        public string NumberId { get; set; }
    }
}
