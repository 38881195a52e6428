/*
 * Data for the coupons pages: the coupon list plus labels, text templates and legal texts from the
 * server, each read from its own upper-case key. Every property is a plain auto-property, so a
 * missing key leaves a string null, except DataStatusMessage. DataStatusMessage and its severity
 * use JsonProperty without a name, so their JSON keys are the property names. The severity type
 * comes from DisplayStatusMessage through the static import of Msg.
 */
using static Bill.Tools.Messages.Msg;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Bill.Models.Coupons
{
    public class CouponsInfo
    {
        /// <summary>
        /// Null when LST_BONS is missing, so callers must check before looping over it.
        /// </summary>
        [JsonProperty("LST_BONS")]
        public List<Coupon> CouponData { get; set; }

        /// <summary>
        /// Titles for the whole page and for the sections of coupons to select and coupons already
        /// on the card.
        /// </summary>
        [JsonProperty("LIBELLE_TITRE_PAGE_MES_BONS")]
        public string PageTitleText { get; set; }

        [JsonProperty("LIBELLE_TITRE_PAGE_SELECTION_BONS")]
        public string SelectCouponsSectionText { get; set; }
        [JsonProperty("LIBELLE_TITRE_PAGE_BONS_SUR_CARTE")]
        public string CardCouponsSectionText { get; set; }
        /// <summary>
        /// Legal notice texts are kept as separate strings, each from its own key.
        /// </summary>
        [JsonProperty("MENTIONS_LEGALES_FENMELIN")]
        public string MentionsFenmelinText { get; set; }
        [JsonProperty("LIBELLE_MENTIONS_LEGALES_BR")]
        public string MentionsIxneliaText { get; set; }
        [JsonProperty("LIBELLE_MENTIONS_SANTE")]
        public string MentionsAdditional { get; set; }
        [JsonProperty("LIBELLE_TITRE_BON_ACHAT")]
        public string VouchersTitle { get; set; }

        /// <summary>
        /// Template strings for the validity and availability dates. Formatting them is left to
        /// whoever reads these properties.
        /// </summary>
        [JsonProperty("LIBELLE_TEMPLATE_DATE_VALIDITE")]
        public string ValidityExpirationDateText { get; set; }
        [JsonProperty("LIBELLE_TEMPLATE_DATE_DISPONIBLE")]
        public string AvailabilityExpirationDateText { get; set; }
        /// <summary>
        /// Section titles for the store coupons to add, the store coupons on the card, the
        /// personalized coupons and the monthly offer.
        /// </summary>
        [JsonProperty("LIBELLE_TEMPLATE_EN_EXCLUSIVITE")]
        public string CouponsMagasinToAddTitle { get; set; }
        [JsonProperty("LIBELLE_TEMPLATE_MES_EXCLUSIVITES")]
        public string CouponsMagasinOnCardTitle { get; set; }
        [JsonProperty("LIBELLE_BON_CAISSE")]
        public string MyCouponsPersonalizedTitle { get; set; }
        [JsonProperty("LIBELLE_TITRE_OFFRE_DU_MOIS")]
        public string CouponsFenmelinTitle { get; set; }

        /// <summary>
        /// Discount block texts: a title, a text for when there are no coupons, and a template.
        /// </summary>
        [JsonProperty("LIBELLE_REDUCTION_TITRE")]
        public string DiscountText { get; set; }
        [JsonProperty("LIBELLE_REDUCTION_VIDE")]
        public string DiscountTextNoCoupons { get; set; }
        [JsonProperty("LIBELLE_REDUCTION_TEMPLATE")]
        public string DiscountTextTemplate { get; set; }

        /// <summary>
        /// Texts for the coupon check block: a title and an empty-state text.
        /// </summary>
        [JsonProperty("LIBELLE_VERIFICATION_BON_TITRE")]
        public string CouponCheckText { get; set; }
        [JsonProperty("LIBELLE_VERIFICATION_BON_VIDE")]
        public string CouponCheckNoCouponText { get; set; }
        /// <summary>
        /// As the property names show, the four check templates cover the four combinations of
        /// having or not having days and an amount. Callers pick one per coupon.
        /// </summary>
        [JsonProperty("LIBELLE_VERIFICATION_BON_TEMPLATE_VALEUR_JOURS")]
        public string CouponCheckDaysCouponsTemplate { get; set; }
        [JsonProperty("LIBELLE_VERIFICATION_BON_TEMPLATE_SANS_VALEUR_JOURS")]
        public string CouponCheckDaysNoAmountCouponsTemplate { get; set; }
        [JsonProperty("LIBELLE_VERIFICATION_BON_TEMPLATE_VALEUR_SANS_JOURS")]
        public string CouponCheckNoDaysWithAmountCouponsTemplate { get; set; }
        [JsonProperty("LIBELLE_VERIFICATION_BON_TEMPLATE_SANS_VALEUR_SANS_JOURS")]
        public string CouponCheckNoDaysNoAmountCouponsTemplate { get; set; }

        /// <summary>
        /// General and voucher condition texts, shown as received.
        /// </summary>
        [JsonProperty("TEXTE_CONDITIONS_GENERALES")]
        public string CouponVoucherGeneralConditions { get; set; }
        [JsonProperty("TEXTE_CONDITIONS_BON_ACHAT")]
        public string CouponVoucherConditions { get; set; }
        /// <summary>
        /// With no key name given, the JSON key is DataStatusMessage. The empty-string default
        /// stays when the key is absent, but an explicit null in the JSON replaces it.
        /// </summary>
        [JsonProperty]
        public string DataStatusMessage { get; set; } = string.Empty;
        /// <summary>
        /// Stays at the enum's zero value when the key is absent.
        /// </summary>
        [JsonProperty]
        public DisplayStatusMessage.Severity DataStatusMessageSeverity { get; set; }

        /// <summary>
        /// Labels for the last day of validity and for the days still remaining.
        /// </summary>
        [JsonProperty("TEXTE_DERNIER_JOUR")]
        public string IxneliaValidityLastDayLabel { get; set; }

        [JsonProperty("TEXTE_VALABLE_ENCORE")]
        public string CouponLastRemainingDaysLabel { get; set; }
    }
}
