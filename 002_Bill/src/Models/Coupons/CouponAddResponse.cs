/*
 * Result of adding a coupon: its number and end of validity. When the date key is absent, the
 * non-nullable date stays DateTime.MinValue.
 */
using System;
using Newtonsoft.Json;

namespace Bill.Models.Coupons
{
    public class CouponAddResponse
    {
        [JsonProperty(PropertyName = "NUMERO_BON")]
        public string Id { get; set; }

        [JsonProperty("DATE_FIN_VALIDITE")]
        public DateTime ValidationEndDate { get; set; }
    }
}
