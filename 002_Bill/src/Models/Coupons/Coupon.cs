/*
 * Holds one coupon read from JSON by its upper-case keys and derives display state from those raw
 * fields. Computed getters combine them: a days-left text from the end date, a type parsed from
 * TypeText, and flags that mix card state, the eligible EAN list and App.AppContext.IsMc18.
 * IsCouponOnCard and AddedToMemo raise PropertyChanged when their value actually changes, so bound
 * views can refresh. The other properties raise no change event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Bill.Data;
using Newtonsoft.Json;

namespace Bill.Models.Coupons
{
    public class Coupon : INotifyPropertyChanged
    {
        private bool isCouponOnCard;
        private string _originPrice;
        private bool _addedToMemo;

        #region INotifyPropertyChanged implementation
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        [JsonProperty("NUMERO_BON")]
        public string CouponId { get; set; }

        [JsonProperty("LIBELLE_COMMERCIAL")]
        public string TitleText { get; set; }

        /// <summary>
        /// True only when all three MagasinTitleTextLine values are null or empty. A single
        /// non-empty line makes it false.
        /// </summary>
        [JsonIgnore]
        public bool DisplaySimpleTitle { get { return string.IsNullOrEmpty(MagasinTitleTextLine1) && string.IsNullOrEmpty(MagasinTitleTextLine2) && string.IsNullOrEmpty(MagasinTitleTextLine3); } }

        [JsonProperty("EANS_ELIGIBLES")]
        public IList<string> EANs { get; set; }

        [JsonProperty("URL_PHOTO")]
        public string PhotoUrl { get; set; }

        [JsonProperty("EST_VERIFIABLE")]
        public bool CanCheckCoupon { get; set; }

        [JsonProperty("REDUCTION")]
        public double Discount { get; set; }

        [JsonProperty("TEXTE_REDUCTION_AVEC_DEVISE")]
        public string DiscountText { get; set; }

        [JsonProperty("NB_QUANTITE_POUR_REDUCTION")]
        public double ItemDiscountQuantity { get; set; }

        [JsonProperty("NB_JOUR_VALIDATION_BON")]
        public int DaysForActivation { get; set; }

        [JsonProperty("COMPLEMENT")]
        public string AdditionalInfo { get; set; }

        [JsonProperty("TYPE_BON")]
        public string TypeText { get; set; }

        public enum CouponType
        {
            UNKNOWN,
            FENMELIN_INTERNET,
            FENMELIN_CAISSE,
            BA,
            BR,
        }

        /// <summary>
        /// Parsed on every read with the case-sensitive Enum.TryParse overload. A null TypeText, or
        /// text matching no member name such as lower-case "ba", gives UNKNOWN.
        /// </summary>
        public CouponType Type
        {
            get
            {
                if (!Enum.TryParse(TypeText, out CouponType result))
                    result = CouponType.UNKNOWN;
                return result;
            }
        }

        [JsonProperty("BON_CHARGE_SUR_CARTE")]
        public bool IsCouponOnCard
        {
            get
            {
                return isCouponOnCard;
            }
            set
            {
                // The value is stored and the event raised only on a real change. Assigning the
                // current value, including from the JSON reader, raises nothing.
                if (isCouponOnCard != value)
                {
                    isCouponOnCard = value;
                    OnPropertyChanged("IsCouponOnCard");
                }
            }
        }

        [JsonProperty("DATE_FIN_VALIDITE")]
        public DateTime ActivationEndDate { get; set; }

        [JsonIgnore]
        public string NumberOfDayRemainingForActivationOrValidity
        {
            get
            {
                // Rounds the gap up to whole days, counted from midnight today: an end 2.3 days
                // past midnight gives 3. A missing DATE_FIN_VALIDITE leaves DateTime.MinValue,
                // which gives a large negative count.
                var remainingDays = (int)Math.Ceiling((ActivationEndDate - DateTime.Now.Date).TotalDays);

                // Counts below 5 use the short texts: 2 to 4 use the plural format, exactly 1 the
                // singular one, and 0 or any past date the last-day text.
                if (remainingDays < 5)
                {
                    if (remainingDays > 1)
                        return string.Format(TextResources.Coupon_JourRestant_Multiple, remainingDays);
                    else if (remainingDays == 1)
                        return string.Format(TextResources.Coupon_JourRestant_Simple, remainingDays);
                    else
                        return TextResources.Coupon_JourRestant_Dernier;
                }
                else
                {
                    // From 5 days on, a coupon on the card shows the validity text and any other
                    // coupon the availability text. Both are formatted with the count, for example
                    // 7.
                    if (IsCouponOnCard)
                        return string.Format(TextResources.Coupon_General_Validite, remainingDays);
                    else
                        return string.Format(TextResources.Coupon_General_Disponible, remainingDays);
                }
            }
        }

        [JsonProperty("TEXT_VALIDATION")]
        public string ValidationText { get; set; }

        [JsonProperty("ID_OFFRE")]
        public string IxneliaOffreId { get; set; }

        #region Ixnelia Properties
        [JsonProperty("TEXTE_LIGNE_1")]
        public string MagasinTitleTextLine1 { get; set; }

        [JsonProperty("TEXTE_LIGNE_2")]
        public string MagasinTitleTextLine2 { get; set; }

        [JsonProperty("TEXTE_LIGNE_3")]
        public string MagasinTitleTextLine3 { get; set; }

        [JsonProperty("PRIX_ORIGINE")]
        public string OriginPrice { get { if (_originPrice == null) return string.Empty; return _originPrice; } set { _originPrice = value; } }

        [JsonProperty("PRIX_REDUIT_NUMERIQUE")]
        public decimal? AfterReductionPrice { get; set; }

        [JsonProperty("PROMO_DANS_PHOTO")]
        public bool IxneliaIsPromotionPhoto { get; set; }

        [JsonProperty("TEXTE_DATE_FIN_VALIDITE")]
        public string CouponMagasinValidationText { get; set; }

        [JsonProperty("MENTIONS_LEGALES")]
        public string LegalMentions { get; set; }
        #endregion

        [JsonProperty("TYPE_REDUCTION")]
        public string TypeReduction { get; set; }

        /// <summary>
        /// Exact, case-sensitive match on TypeReduction "1" or "2". Null or any other code gives
        /// false.
        /// </summary>
        [JsonIgnore]
        public bool IsTEL { get { return TypeReduction == "1" || TypeReduction == "2"; } }

        [JsonProperty("URL_STICKER")]
        public string UrlSticker { get; set; }

        /// <summary>
        /// With IsCouponOnCardAndNoEan, this splits on-card coupons by whether EANs has at least
        /// one entry. Both are false when the coupon is not on the card.
        /// </summary>
        [JsonIgnore]
        public bool IsCouponOnCardAndGotEan { get { return IsCouponOnCard && EANs != null && EANs.Any(); } }

        [JsonIgnore]
        public bool IsCouponOnCardAndNoEan { get { return IsCouponOnCard && (EANs == null || !EANs.Any()); } }

        /// <summary>
        /// Needs IsMc18 off, the coupon on the card, and either a non-empty EANs list or
        /// CanCheckCoupon.
        /// </summary>
        [JsonIgnore]
        public bool IsCouponOnCardAndCanBeCheckAndNotMC18 { get { return !App.AppContext.IsMc18 && IsCouponOnCard && ((EANs != null && EANs.Any()) || CanCheckCoupon); } }

        /// <summary>
        /// The IsMc18 counterpart requires at least one EAN; CanCheckCoupon plays no part here.
        /// </summary>
        [JsonIgnore]
        public bool IsCouponOnCardAndGotEanAndMC18 { get { return App.AppContext.IsMc18 && IsCouponOnCardAndGotEan; } }

        [JsonIgnore]
        public string EanToShow
        {
            get
            {
                // Returns the first EAN. It returns empty when the list is null, empty, or starts
                // with a null entry.
                if (EANs != null)
                    return EANs.FirstOrDefault() ?? string.Empty;
                else
                    return string.Empty;
            }
        }

        [JsonIgnore]
        public string Condition { get; set; }

        /// <summary>
        /// True only when OriginPrice is non-empty and AfterReductionPrice has a value. Because
        /// OriginPrice turns null into empty, a missing PRIX_ORIGINE gives false.
        /// </summary>
        public bool OldNewPriceDisplayed
        {
            get
            {
                if (!string.IsNullOrEmpty(OriginPrice))
                {
                    return AfterReductionPrice.HasValue;
                }
                return false;
            }
        }

        /// <summary>
        /// Per-line checks on the three MagasinTitleTextLine fields. DisplaySimpleTitle is true
        /// exactly when all three of these are false.
        /// </summary>
        public bool IsIxneliaLineOneNotEmpty { get { return !String.IsNullOrEmpty(MagasinTitleTextLine1); } }
        public bool IsIxneliaLineTwoNotEmpty { get { return !String.IsNullOrEmpty(MagasinTitleTextLine2); } }
        public bool IsIxneliaLineThreeNotEmpty { get { return !String.IsNullOrEmpty(MagasinTitleTextLine3); } }


        [JsonIgnore]
        public string CouponLastRemainingDaysText { get; set; }

        [JsonIgnore]
        public bool AddedToMemo
        {
            get
            {
                return _addedToMemo;
            }
            set
            {
                // Uses the same change guard as IsCouponOnCard. nameof keeps the event name in
                // step if the property is renamed.
                if (_addedToMemo != value)
                {
                    _addedToMemo = value;
                    OnPropertyChanged(nameof(AddedToMemo));
                }
            }
        }

    }
}
