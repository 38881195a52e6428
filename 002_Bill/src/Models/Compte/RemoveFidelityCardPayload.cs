/*
 * Request for removing the fidelity card; it sends a ReferentialList under LISTE_REFERENTIEL on
 * top of GenericPayload.
 */
using Bill.Models.Referentials;
using Bill.Services.Http;
using Newtonsoft.Json;

namespace Bill.Models.Compte
{
    public class RemoveFidelityCardPayload : GenericPayload
    {
        [JsonProperty(PropertyName = "LISTE_REFERENTIEL")]
        public ReferentialList Referentials { get; set; }
    }
}
