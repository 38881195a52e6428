using System.ComponentModel;
using Bill.UI.Coupons;

namespace Bill.Models.Coupons
{
    /// <summary>
    /// The header of a group of coupons of one type in a coupons tab: its title and how many
    /// coupons it holds.
    /// </summary>
    public class CouponHeaderItem : ICouponItem, INotifyPropertyChanged
    {
        int _count;

        public CouponHeaderItem(string title, int count, Coupon.CouponType couponsType, bool onCard)
        {
            Title = title;
            _count = count;
            CouponsType = couponsType;
            OnCard = onCard;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Title { get; }

        public Coupon.CouponType CouponsType { get; }

        public bool OnCard { get; }

        public int Index { get; set; }

        /// <summary>The first header of its tab.</summary>
        public bool IsFirstHeaderItem { get; set; }

        public int Count
        {
            get => _count;
            set
            {
                _count = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Count)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DisplayText)));
            }
        }

        /// <summary>The title and count, as shown and as offered in the header picker.</summary>
        public string DisplayText => $"{Title} ({Count})";

        public override string ToString() => DisplayText;
    }
}
