using Newtonsoft.Json;

namespace Bill.Models.Services
{
    /// <summary>
    /// One entry of the service list (LISTE_SERVICES): a service code, its URL and whether it is
    /// active for this store and user.
    /// </summary>
    public class ListeServicesItem
    {
        [JsonProperty(PropertyName = "CODE")]
        public string Code { get; set; }

        [JsonProperty(PropertyName = "URL")]
        public string Url { get; set; }

        [JsonProperty(PropertyName = "ACTIF")]
        public bool IsActive { get; set; }
    }
}
