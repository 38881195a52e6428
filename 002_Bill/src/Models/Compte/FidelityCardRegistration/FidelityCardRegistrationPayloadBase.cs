using System;
using Bill.Services.Http;
using Newtonsoft.Json;

namespace Bill.Models.Compte.FidelityCardRegistration
{
    /// <summary>
    /// Shared card fields. The constructor stamps the creation time once, and both the DATE field
    /// and the hash input come from it.
    /// </summary>
    public abstract class FidelityCardRegistrationPayloadBase : GenericPayload
    {
        [JsonProperty(PropertyName = "NUMERO_CARTE_FIDELITE")]
        public string FidelityCardNumber { get; set; }
        [JsonProperty(PropertyName = "HASH")]
        public string Hash { get; set; }
        [JsonProperty(PropertyName = "DATE")]
        public string DateFormated { get; set; }
        public DateTime DateGenerated { get; set; }
        public FidelityCardRegistrationPayloadBase() {
            DateGenerated = DateTime.UtcNow;
            // Example: a UTC time of 14:05:09.123 becomes "…T14:05:09.123Z". The value comes
            // from DateTime.UtcNow; the Z is literal text in the format and does not convert the
            // time.
            DateFormated = DateGenerated.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
        }
    }
}
