/*
 * Request for a store's plan selection items, sending the store number as NO_MAG.
 */
namespace Bill.Models.Magasin.Plan
{
    using Bill.Services.Http;
    using Newtonsoft.Json;

    public class MagasinPlanSelectionItemsPayload : GenericPayload
    {
        [JsonProperty(PropertyName = "NO_MAG")]
        public string IdMagasin { get; set; }
    }
}
