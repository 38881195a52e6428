/*
 * Request that sends only an email address under the EMAIL key, added to the GenericPayload
 * fields.
 */
using Bill.Services.Http;
using Newtonsoft.Json;

namespace Bill.Models.Compte
{
    public class VerifyEmailPayload : GenericPayload
    {
        public VerifyEmailPayload()
        {
        }

        [JsonProperty("EMAIL")]
        public string Email { get; set; }
    }
}
