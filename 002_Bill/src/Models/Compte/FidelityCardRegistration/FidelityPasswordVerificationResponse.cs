/*
 * Reply to password verification, carrying the token read from REFRESH_TOKEN.
 */
using Bill.Services.Http;
using Newtonsoft.Json;

namespace Bill.Models.Compte.FidelityCardRegistration
{
    public class FidelityPasswordVerificationResponse
    {
        [JsonProperty(PropertyName = "REFRESH_TOKEN")]
        public string PaimentMobileToken { get; set; }
    }
}
