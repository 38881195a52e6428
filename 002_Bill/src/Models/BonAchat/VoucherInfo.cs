/*
 * Top-level voucher reply: the vouchers plus two condition texts. Vouchers stays null when the key
 * is absent from the JSON.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Bill.Models.BonAchat
{
    public class VoucherInfo
    {
        [JsonProperty("BONS")]
        public List<Voucher> Vouchers { get; set; }
        [JsonProperty("TEXTE_CONDITIONS_GENERALES")]
        public string CouponVoucherGeneralConditions { get; set; }
        [JsonProperty("TEXTE_CONDITIONS_BON_ACHAT")]
        public string CouponVoucherConditions { get; set; }
    }
}
