/*
 * Request that wraps a PassJeunesIdentity under the DONNEES key of a GenericPayload.
 */
using Bill.Services.Http;
using Newtonsoft.Json;

namespace Bill.Models.Compte.PassJeunes
{
    public class UpdateIdentityPassJeunesPayload : GenericPayload
    {
        [JsonProperty("DONNEES")]
        public PassJeunesIdentity Identity { get; set; }
    }
}
