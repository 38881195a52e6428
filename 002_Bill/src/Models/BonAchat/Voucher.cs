/*
 * Describes one purchase voucher read from JSON. Besides the mapped fields, it derives display
 * values for a list cell from the voucher's origin, end date and used-date text: an origin label,
 * a logo name, two opposite validity flags and an availability line. Only IsCouponOnCard raises
 * change notification. The label fields have internal setters, so code in the same assembly fills
 * them after deserialization.
 */
using Bill.Data;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using Xamarin.Essentials;

namespace Bill.Models.BonAchat
{
    public class Voucher : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        [JsonProperty("ORIGINE_BON")]
        public string VoucherOrigin { get; set; }
        [JsonProperty("TEXTE_DATE_VALIDITE_LIGNE_1")]
        public string VoucherValidityLabel { get; set; }
        [JsonProperty("TEXTE_DATE_VALIDITE_LIGNE_2")]
        public string VoucherValidityDateLabel { get; set; }
        [JsonProperty("TEXTE_DATE_UTILISATION")]
        public string VoucherUsedDateLabel { get; set; }
        [JsonProperty("CODE_BARRE")]
        public string VoucherBarCode { get; set; }
        [JsonProperty("NUMERO_AFFICHAGE_CODE_BARRE")]
        public string VoucherBarCodeLabel { get; set; }
        [JsonProperty("NUMERO_BON")]
        public string CouponId { get; set; }
        [JsonProperty("TEXTE_REDUCTION_AVEC_DEVISE")]
        public string DiscountText { get; set; }

        /// <summary>
        /// This is the backing field for IsCouponOnCard. The setter notifies only when the value
        /// actually changes, so assigning the same value raises nothing.
        /// </summary>
        private bool isCouponOnCard;
        [JsonProperty("BON_CHARGE_SUR_CARTE")]
        public bool IsCouponOnCard
        {
            get => isCouponOnCard;
            set
                {
                    if (isCouponOnCard != value) {
                        isCouponOnCard = value;
                        OnPropertyChanged(nameof(IsCouponOnCard));
                }
            }
        }
        [JsonProperty("DATE_FIN_VALIDITE")]
        public DateTime ActivationEndDate { get; set; }
        [JsonProperty("DATE_DEBUT_VALIDITE")]
        public DateTime VoucherBeginDate { get; set; }
        [JsonProperty("DEVISE")]
        public string VoucherDevise { get; set; }
        [JsonProperty("REDUCTION")]
        public double Discount { get; set; }

        /// <summary>
        /// Json.NET does not fill internal setters by default, so these flags and the label strings
        /// below stay at their defaults unless code in this assembly sets them.
        /// </summary>
        public bool IsFirstItem { get; internal set; }
        public bool IsLastItem { get; internal set; }

        public string VoucherDescriptionLabel { get; internal set; }
        public string VoucherDiscountLabel { get; internal set; }
        public string VoucherDescriptionAndDiscountLabel { get; internal set; }
        public string VoucherConditionsAllLabel { get; internal set; }
        public string VoucherConditionsPartOneLabel { get; internal set; }
        public string VoucherConditionsPartTwoLabel { get; internal set; }
        public string VoucherConditionsPartThreeLabel { get; internal set; }

        /// <summary>
        /// ToUpper makes the match case-insensitive: "tombola" returns the raw origin text. Any
        /// unknown origin gets the same formatted description as the first case. A null
        /// VoucherOrigin throws NullReferenceException.
        /// </summary>
        public string OriginTextForCell {
            get {
                switch(VoucherOrigin.ToUpper()) {
                    case "CAISSE":
                        return String.Format(TextResources.Compte_BonAchat_Description, string.Empty);
                    case "WEKO":
                    case "GRATTAGE":
                    case "TOMBOLA":
                        return VoucherOrigin;
                    default:
                        return String.Format(TextResources.Compte_BonAchat_Description, string.Empty);
                }
            }
        }

        /// <summary>
        /// A voucher is accessible only when no used date is shown and its end date is not before
        /// today's midnight. An end time of 10:00 today compares as later than midnight, so the
        /// voucher stays accessible for the whole of that day.
        /// </summary>
        public bool VoucherIsAccessible {
            get {
                return string.IsNullOrEmpty(VoucherUsedDateLabel) ? ActivationEndDate >= DateTime.Now.Date : false;
            }
        }

        /// <summary>
        /// Example: origin "weko" maps to "compte_bonAchat_weko". If the voucher has been used or
        /// has expired, it becomes "compte_bonAchat_weko_inactif". Like OriginTextForCell, it
        /// throws on a null origin.
        /// </summary>
        public string Logo {
            get {
                string logo = VoucherOrigin.ToUpper() switch
                {
                    "CAISSE" => "compte_bonAchat_default",
                    "WEKO" => "compte_bonAchat_weko",
                    "GRATTAGE" => "compte_bonAchat_grattage",
                    "TOMBOLA" => "compte_bonAchat_tombola",
                    _ => "compte_bonAchat_default",
                };
                if (!VoucherIsAccessible) {
                    logo += "_inactif";
                }
                return logo;
            }
        }

        /// <summary>
        /// For the same current date, this is always the negation of VoucherIsAccessible. Both test
        /// an empty used label together with an end date at or after today.
        /// </summary>
        public bool VoucherIsUsedOrIsExpired {
            get {
                // This check uses an inclusive comparison, so a voucher ending today counts here as
                // still valid.
                return (ActivationEndDate >= DateTime.Now.Date && string.IsNullOrEmpty(VoucherUsedDateLabel)) ? false : true;
            }
        }

        /// <summary>
        /// With no used date, it joins the two validity lines with one space. Otherwise it shows
        /// only the used-date text.
        /// </summary>
        public string VoucherAvailabilityInfo {
            get {
                return string.IsNullOrEmpty(VoucherUsedDateLabel) ? $"{VoucherValidityLabel} {VoucherValidityDateLabel}" : VoucherUsedDateLabel;
            }
        }
    }
}
