/*
 * Display item for one coupon. Only IsCouponOnCard raises PropertyChanged, so a bound view updates
 * when the coupon is put on or taken off the card. The other values are plain properties; setting
 * them after binding does not refresh the view. The texts and position flags have internal
 * setters, so only code in the same assembly can assign them.
 */
using System.ComponentModel;

namespace Bill.Models.Coupons
{
    public class CouponIxnelia: INotifyPropertyChanged
    {
        #region On Card
        private bool isCouponOnCard;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The property name must be passed explicitly; raising is skipped when no handler is
        /// attached.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        public string TitleText { get; set; }
        public string PhotoUrl { get; set; }

        public string ValidityText { get; internal set; }
        public string DiscountTextLine1 { get; internal set; }
        public string DiscountTextLine2 { get; internal set; }

        public string ValidationText { get; internal set; }

        public bool IsCouponOnCard
        {
            get { return isCouponOnCard; }
            set
            {
                // Assigning the current value raises no event.
                if (isCouponOnCard != value)
                {
                    isCouponOnCard = value;
                    OnPropertyChanged(nameof(IsCouponOnCard));
                }
            }
        }

        /// <summary>
        /// Position flags for the item's place in a list; like the texts, only code in the same
        /// assembly can set them.
        /// </summary>
        public bool IsFirstItem { get; internal set; }
        public bool IsLastItem { get; internal set; }
    }
}
