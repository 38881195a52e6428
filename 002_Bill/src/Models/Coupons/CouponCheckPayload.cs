/*
 * Request to check a coupon: the coupon number, a product code and a type string. The number and
 * product code come back under the same keys in CouponCheckResponse.
 */
using Bill.Services.Http;
using Newtonsoft.Json;

namespace Bill.Models.Coupons
{
    public class CouponCheckPayload : GenericPayload
    {
        [JsonProperty(PropertyName = "NUMERO_BON")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "CODE_PRODUIT")]
        public string ProductCode { get; set; }

        [JsonProperty(PropertyName = "TYPE")]
        public string Type { get; set; }
    }
}
