/*
 * Response that tells whether the submitted code is valid, with an error message in MSGERR.
 */
using Newtonsoft.Json;

namespace Bill.Models.PaiementMobile
{
    public class PhoneNumberValidationCodeResponse
    {
        [JsonProperty("CODE_VALIDE")]
        public bool IsValid { get; set; }

        [JsonProperty("MSGERR")]
        public string ErrorMessage { get; set; }
    }
}
