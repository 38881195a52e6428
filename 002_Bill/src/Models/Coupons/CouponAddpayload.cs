using Bill.Services.Http;
using Newtonsoft.Json;

namespace Bill.Models.Coupons
{
    /// <summary>
    /// Same keys as Coupon's id, activation days and offer id. IxneliaOffreId is settable only inside
    /// the assembly.
    /// </summary>
    public class CouponAddPayload : GenericPayload
    {
        [JsonProperty(PropertyName = "NUMERO_BON")]
        public string Id { get; set; }

        [JsonProperty("NB_JOUR_VALIDATION_BON")]
        public int DaysForActivation { get; set; }

        [JsonProperty(PropertyName = "ID_OFFRE")]
        public string IxneliaOffreId { get; internal set; }
    }
}
