/*
 * A label and value pair read from the LABEL and VALEUR keys; the empty constructor leaves both
 * null.
 */
using Newtonsoft.Json;

namespace Bill.Models.Compte
{
    public class InfoClient
    {
        public InfoClient()
        {
        }

        [JsonProperty(PropertyName = "LABEL")]
        public string Label { get; set; }
        [JsonProperty(PropertyName = "VALEUR")]
        public string Data { get; set; }
    }
}
