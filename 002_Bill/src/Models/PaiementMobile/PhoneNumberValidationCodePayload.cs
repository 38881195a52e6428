/*
 * Request body that adds a phone number and a code, serialized as NUMERO_TELEPHONE and CODE, to
 * the shared payload fields; both are set through the constructor.
 */
using Bill.Services.Http;
using Newtonsoft.Json;

namespace Bill.Models.PaiementMobile
{
    public class PhoneNumberValidationCodePayload : GenericPayload
    {
        [JsonProperty(PropertyName = "NUMERO_TELEPHONE")]
        public string PhoneNumber { get; set; }

        [JsonProperty(PropertyName = "CODE")]
        public string Code { get; set; }

        public PhoneNumberValidationCodePayload(string phoneNumber, string code)
        {
            PhoneNumber = phoneNumber;
            Code = code;
        }
    }
}
