using Newtonsoft.Json;

namespace Bill.Models.PCE
{
    /// <summary>
    /// The customer's consents: SMS, e-mail and commercial offers.
    /// </summary>
    public class Optins
    {
        [JsonProperty(PropertyName = "OPTIN_SMS")]
        public bool OptinSms { get; set; }

        [JsonProperty(PropertyName = "OPTIN_MAIL")]
        public bool OptinMail { get; set; }

        [JsonProperty(PropertyName = "OPTIN_COM")]
        public bool OptinCom { get; set; }
    }
}
