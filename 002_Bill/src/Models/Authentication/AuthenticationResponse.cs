/*
 * Deserialized authentication reply. The GenericResponse base carries the referential data, and
 * opt-in fields add the token and a store reference number.
 */
using Bill.Models.Referentials;
using Bill.Services.Http;
using Newtonsoft.Json;

namespace Bill.Models.Authentication
{
    [JsonObject(MemberSerialization.OptIn)]
    public class AuthenticationResponse : GenericResponse<ReferentialsData>
    {
        [JsonProperty(PropertyName = "JETON")]
        public string Token { get; set; }
        [JsonProperty(PropertyName = "NO_MAGASIN_REFERENCE")]
        public string MagasinRef { get; set; }
    }
}
