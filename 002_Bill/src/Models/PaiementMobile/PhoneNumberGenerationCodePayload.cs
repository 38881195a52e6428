/*
 * Request body that adds a phone number, serialized as NUMERO_TELEPHONE, to the shared payload
 * fields; the constructor requires the number.
 */
using Bill.Services.Http;
using Newtonsoft.Json;

namespace Bill.Models.PaiementMobile
{
    public class PhoneNumberGenerationCodePayload : GenericPayload
    {
        [JsonProperty(PropertyName = "NUMERO_TELEPHONE")]
        public string PhoneNumber { get; set; }

        public PhoneNumberGenerationCodePayload(string phoneNumber)
        {
            PhoneNumber = phoneNumber;
        }
    }
}
