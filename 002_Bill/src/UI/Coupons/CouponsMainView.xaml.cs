/*
 * A tabbed coupons page that feeds both tabs' coupon lists to a parallax header and moves each
 * tab's empty-state image as that header changes. Message handlers are registered in OnAppearing
 * and removed in OnDisappearing, so they only run while the page is showing. A request to show a
 * coupon on the card selects the second tab, and an account update rechecks the opt-in.
 */
using System;
using Bill.Controls.Navigation;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Bill.Tools.Framework;
using static Bill.Tools.Messages.Msg;

namespace Bill.UI.Coupons
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CouponsMainView : TabContentView
    {
        #region Constructor

        public CouponsMainView()
        {
            InitializeComponent();
            // The parallax header reacts to scrolling in either tab's list.
            ParallaxContainer.TriggeringListView = CouponsTabAddView.ListCoupons;
            ParallaxContainer.TriggeringListViewAdditional = CouponsTabOnCardView.ListCoupons;
        }

        #endregion


        #region Events Management

        public override void OnAppearing()
        {
            base.OnAppearing();
            Messenger.Default.Register<NeedToDisplayCouponOnCard>(this, DisplayCouponOnCard);
            Messenger.Default.Register<CurrentAccountUpdatedMsg>(this, actionarg =>
            {
                OptinIncitation.CheckOptin();
            });
        }

        void DisplayCouponOnCard(NeedToDisplayCouponOnCard msg)
        {
            ThreadHelper.InvokeOnUIThread(() => {
                TabControl.SelectTab(1);
            });
        }

        public override void OnDisappearing(bool mustPersist = false)
        {
            // Removes both registrations from OnAppearing, so handlers don't pile up across
            // appearances.
            Messenger.Default.Unregister(this);
            base.OnDisappearing(mustPersist);
        }
        #endregion

        void ParallaxContainerHeaderVisibilityChanged(object sender, double headerHeight)
        {
            int emptyModeImageHeight = 156;
            int emptyModeVerticalMargin = 10;
            int headerAndFooterContentsHeight = 60;

            var translationCalulcated = headerHeight;
            double emptyModeImageTotalHeightWithMargin = headerHeight + emptyModeImageHeight + emptyModeVerticalMargin + headerAndFooterContentsHeight;

            // Example with Height 600 and headerHeight -200: the total is 26 and the limit is 574.
            // Since 200 < 574, the margin branch applies, giving -210, and the images move by
            // +210.
            if (Math.Abs(headerHeight) >= Height - emptyModeImageTotalHeightWithMargin)
            {
                translationCalulcated = translationCalulcated - emptyModeImageHeight;
            }
            else if (headerHeight != 0)
            {
                translationCalulcated = translationCalulcated - emptyModeVerticalMargin;
            }

            CouponsTabOnCardView.TranslateEmptyModeImage(-translationCalulcated);
            CouponsTabAddView.TranslateEmptyModeImage(-translationCalulcated);
        }
    }
}
