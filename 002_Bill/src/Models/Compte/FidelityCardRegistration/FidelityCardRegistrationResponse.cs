/*
 * Deserialized reply to a card registration. It holds the card number, a remaining-tries count,
 * referential data and the opt-ins. RemainingTries is 0 when the key is absent.
 */
using Bill.Models.PCE;
using Bill.Models.Referentials;
using Bill.Services.Http;
using Newtonsoft.Json;

namespace Bill.Models.Compte.FidelityCardRegistration
{
    public class FidelityCardRegistrationResponse
    {
        [JsonProperty(PropertyName = "NUMERO_CARTE_FIDELITE")]
        public string Number { get; set; }
        [JsonProperty(PropertyName = "ESSAIS_RESTANTS")]
        public int RemainingTries { get; set; }
        [JsonProperty(PropertyName = "REFERENTIELS")]
        public ReferentialsData Referentials { get; set; }
        [JsonProperty(PropertyName = "OPTINS_ENCARTEMENT")]
        public Optins OptinPreferences { get; set; }
    }
}
