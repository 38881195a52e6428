using System;
using System.ComponentModel;
using Bill.Controls.Containers;
using Bill.Models.Coupons;
using Newtonsoft.Json;

namespace Bill.UI.Coupons
{
    /// <summary>
    /// A coupon row of the coupons screen, with the state of its addition to the card (its cell
    /// animates each change of State).
    /// </summary>
    public class CouponItem : ICouponItem, ISwipeableItem, INotifyPropertyChanged
    {
        public enum CouponState
        {
            Added,
            NotAdded,
            AddInProgress,
            AddSuccesfull,
            Disappearing
        }

        CouponState _state;

        public CouponItem(Coupon coupon, bool onCard)
        {
            Coupon = coupon;
            OnCard = onCard;
            _state = onCard ? CouponState.Added : CouponState.NotAdded;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Coupon Coupon { get; }

        public bool OnCard { get; }

        public int Index { get; set; }

        public CouponState State
        {
            get => _state;
            set
            {
                _state = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(State)));
            }
        }

        /// <summary>Not compared with the lists (IsEqualWith serialises them).</summary>
        [JsonIgnore]
        public Action<ISwipeableItem> OnSwippedAction { get; set; }
    }

    /// <summary>Asks a coupons tab to scroll to a header.</summary>
    public class OnMoveToHeaderEventArgs : EventArgs
    {
        public OnMoveToHeaderEventArgs(CouponHeaderItem headerItem, bool onCard)
        {
            HeaderItem = headerItem;
            OnCard = onCard;
        }

        public CouponHeaderItem HeaderItem { get; }

        /// <summary>True for the "on card" tab.</summary>
        public bool OnCard { get; }
    }
}
