/*
 * Result of a coupon check. It repeats the coupon number and product code and adds a validity
 * flag. IsValid stays false when VALIDITE is absent.
 */
using System;
using Newtonsoft.Json;

namespace Bill.Models.Coupons
{
    public class CouponCheckResponse
    {
        [JsonProperty(PropertyName = "NUMERO_BON")]
        public string Id { get; set; }
        [JsonProperty(PropertyName = "CODE_PRODUIT")]
        public string ProductCode { get; set; }

        [JsonProperty("VALIDITE")]
        public Boolean IsValid { get; set; }
    }
}
