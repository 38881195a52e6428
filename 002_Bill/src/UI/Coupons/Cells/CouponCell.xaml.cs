using System.ComponentModel;
using Bill.Controls.Containers;
using Bill.Tools.Framework;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Coupons.Cells
{
    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
    public partial class CouponCell : ViewCell
    {
        /// <summary>
        /// Bindable flag for the cell, false unless set.
        /// </summary>
        public static readonly BindableProperty CanAddProperty =
            BindableProperty.Create("CanAdd", typeof(bool), typeof(CouponCell), false);

        public bool CanAdd
        {
            get => (bool)GetValue(CanAddProperty); 
            set => SetValue(CanAddProperty, value); 
        }

        public Command<Models.Coupons.Coupon> AddCommand => CouponsViewModel.Current.AddCouponCommand;
        public Command<Models.Coupons.Coupon> AddCouponToMemoCommand => CouponsViewModel.Current.AddCouponToMemoCommand;
        public Command<Models.Coupons.Coupon> ShowCouponCommand => CouponsViewModel.Current.ShowCouponCommand;
        public Command<Models.Coupons.Coupon> CheckCouponCommand => CouponsViewModel.Current.CheckCouponCommand;

        public CouponCell()
        {
            InitializeComponent();
        }

        CouponItem _currentCouponItem;

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // This call here is important to repair animations that may have been overrun
            RestoreCell();

            var couponItem = BindingContext as CouponItem;
            var coupon = couponItem?.Coupon;

            // An item without a coupon leaves the cell restored but unbound, so swipe state and
            // handlers stay untouched.
            if (coupon != null)
            {
                _currentCouponItem = couponItem;

                // Trigger state visualization
                SetStateUI(couponItem);

                // Beginn to handle changes of state
                couponItem.PropertyChanged -= Coupon_PropertyChanged;
                couponItem.PropertyChanged += Coupon_PropertyChanged;

                // Only if actions are available and the coupon is not already on the card, allow adding via swipe
                CanAdd = CouponsViewModel.Current.ActionsButtonAvailable && !coupon.IsCouponOnCard;
            }
        }

        void RestoreCell()
        {
            // Only set IsVisible, because if a user adds or memo-add a coupon unfortunately as well
            // as sorting order in between, it cannot be retrieved otherwise.
            GridRoot.IsVisible = true;

            // Ensure the swipeable container is closed (there was a bug were TranslationX was just
            // showing arbitrary values!)
            SwipeableContainer.TranslationX = 0;

            // Unhooks the previously bound item so a recycled cell no longer reacts to a coupon it
            // has stopped showing.
            if (_currentCouponItem != null)
            {
                _currentCouponItem.PropertyChanged -= Coupon_PropertyChanged;
            }
        }

        /// <summary>
        /// Only State changes matter here. Other properties of the item are ignored, and the sender
        /// is always the item this cell subscribed to.
        /// </summary>
        void Coupon_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var couponItem = (CouponItem)sender;

            if (e.PropertyName == nameof(CouponItem.State))
            {
                // Handlers can fire off the UI thread, so view changes are marshalled back onto it
                // before touching any elements.
                ThreadHelper.InvokeOnUIThread(() => SetStateUI(couponItem), false);
            }
        }

        /// <summary>
        /// Maps each coupon state onto which overlays are visible and which animation runs.
        /// </summary>
        void SetStateUI(CouponItem couponItem)
        {
            switch (couponItem.State)
            {
                // Added needs no visual change, and whatever the earlier states showed stays as it
                // is.
                case CouponItem.CouponState.Added:
                    break;

                case CouponItem.CouponState.Disappearing:
                    GridRoot.IsVisible = false;
                    break;

                case CouponItem.CouponState.NotAdded:
                    SwipeableContainer.IsVisible = true;
                    GridAddingTransition.IsVisible = false;
                    GridAddedTransition.IsVisible = false;

                    // If it is open in mid-swipe completely close it
                    if (SwipeableContainer.TranslationX > 0)
                    {
                        SwipeableContainer.CompleteSwipe(SwipeableContainer.SwipeAnimation.Close, 300);
                    }
                    break;

                case CouponItem.CouponState.AddInProgress:
                    SwipeableContainer.IsVisible = false;
                    GridAddingTransition.IsVisible = true;

                    // Rotation is reset before each run, so every spin goes a full 0 to 360
                    // degrees over 2000 ms instead of starting from the last angle.
                    ImageAddingTransition.Rotation = 0;
                    ImageAddingTransition.RotateTo(360, 2000);
                    break;

                case CouponItem.CouponState.AddSuccesfull:
                    // Opacity and scale start at zero so the confirmation fades and bounces in
                    // from nothing each time the added state is reached.
                    LabelAddedTransition.Opacity = 0;
                    ImageAddedTransition.Scale = 0;

                    GridAddedTransition.IsVisible = true;
                    LabelAddedTransition.FadeTo(1, 250);
                    ImageAddedTransition.ScaleTo(1, 250, Easing.BounceIn);
                    break;
            }
        }

        void SwipeableContainerOnSwipeEnded(object sender, SwipeEndEventArgs e)
        {
            // With no bound item, the command receives null.
            AddCommand.Execute(_currentCouponItem?.Coupon);
        }
    }
}
