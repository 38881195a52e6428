/*
 * Password verification request: the base card number, hash and date, plus a boolean serialized
 * under PAIEMENT.
 */
using Bill.Services.Http;
using Newtonsoft.Json;

namespace Bill.Models.Compte.FidelityCardRegistration
{
    public class FidelityPasswordVerificationPayload : FidelityCardRegistrationPayloadBase
    {
        [JsonProperty(PropertyName = "PAIEMENT")]
        public bool GeneratePaiementMobileToken { get; set; }
    }
}
