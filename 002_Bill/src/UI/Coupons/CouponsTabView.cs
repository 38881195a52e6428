/*
 * Builds one tab of the coupons screen as a grid holding an empty-mode panel and a pull-to-refresh
 * coupon list. Both are bound to the same boolean path, one directly and one reversed, so only one
 * of them shows at a time. The bindings resolve against a CouponsViewModel set as binding context,
 * and the two subclasses pass the item and empty-mode paths. Each tab listens to the view model's
 * header-move requests and scrolls only when the request's OnCard flag matches its own side, so
 * two tabs bound to one view model each react only to their own requests.
 */
using Bill.Data;
using Bill.Tools.Framework;
using Bill.UI.Coupons.Cells;
using Xamarin.Forms;

namespace Bill.UI.Coupons
{
    /// <summary>
    /// A tab of the coupons screen: its coupons under their headers (pull to refresh), or an
    /// empty mode when it has none. A header picked in the header picker of this tab is scrolled
    /// to.
    /// </summary>
    public abstract class CouponsTabView : Grid
    {
        /// <summary>
        /// The tab's side; it is compared with OnMoveToHeaderEventArgs.OnCard to decide whether a
        /// scroll request is meant for this tab.
        /// </summary>
        readonly bool _onCard;
        readonly Image _emptyModeImage;
        /// <summary>
        /// The view model this tab is subscribed to, kept so the handler can be removed when the
        /// binding context changes.
        /// </summary>
        CouponsViewModel _viewModel;

        protected CouponsTabView(bool onCard, string itemsPath, string noCouponsPath)
        {
            _onCard = onCard;
            // Local helper that casts an application resource to the expected type; the cast fails
            // if the key holds a value of another type.
            T Resource<T>(string key) => (T)Application.Current.Resources[key];
            BackgroundColor = Resource<Color>("TormeliaBackgroundColor");

            var emptyMode = new StackLayout { Padding = new Thickness(16, 20), Spacing = 10, BackgroundColor = Color.White };
            // The empty mode shows while the noCouponsPath property is true.
            emptyMode.SetBinding(IsVisibleProperty, noCouponsPath);
            emptyMode.Children.Add(new Label
            {
                FontFamily = Resource<string>("BoldFont"),
                FontSize = Resource<double>("FontSizeH3"),
                Text = TextResources.Coupon_OngletAjout_PasCouponLigne1
            });
            emptyMode.Children.Add(new Label
            {
                FontSize = Resource<double>("FontSizeSubtitle1"),
                Text = TextResources.Coupon_OngletAjout_PasCouponLigne2
            });
            _emptyModeImage = new Image { Margin = new Thickness(0, 10, 0, 0), HeightRequest = 156, Source = "bons_ajoutbons_emptymode" };
            emptyMode.Children.Add(_emptyModeImage);

            ListCoupons = new ListView
            {
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                SelectionMode = ListViewSelectionMode.None,
                BackgroundColor = Color.Transparent,
                IsPullToRefreshEnabled = true,
                ItemTemplate = new CouponItemDataTemplateSelector()
            };
            // itemsPath names the tab's own collection, while the refresh command and refresh
            // state are the same view model properties for both tabs.
            ListCoupons.SetBinding(ListView.ItemsSourceProperty, itemsPath);
            ListCoupons.SetBinding(ListView.RefreshCommandProperty, nameof(CouponsViewModel.RefreshCommand));
            ListCoupons.SetBinding(ListView.IsRefreshingProperty, nameof(CouponsViewModel.IsRefreshing));
            // Same path as the empty mode, reversed: when NoCoupons… is true the list hides and
            // the empty mode shows, and the other way round.
            ListCoupons.SetBinding(IsVisibleProperty, new Binding(noCouponsPath, converter: Resource<IValueConverter>("BoolToReversedBoolConverter")));

            // Both children sit in the same grid cell, with the list added last; the visibility
            // bindings keep them from showing together.
            Children.Add(emptyMode);
            Children.Add(ListCoupons);
        }

        /// <summary>The coupon list, whose scrolling collapses the screen's header.</summary>
        public ListView ListCoupons { get; }

        /// <summary>Moves the empty mode's image as the screen's header collapses.</summary>
        public void TranslateEmptyModeImage(double translation)
        {
            _emptyModeImage.TranslationY = translation;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The old view model is unsubscribed first, so a replaced context no longer calls
            // MoveToHeader and no longer holds a reference to this tab through the handler.
            if (_viewModel != null)
                _viewModel.OnMoveToHeaderAsked -= MoveToHeader;
            // Any binding context that is not a CouponsViewModel leaves _viewModel null, and no
            // subscription is made.
            _viewModel = BindingContext as CouponsViewModel;
            if (_viewModel != null)
                _viewModel.OnMoveToHeaderAsked += MoveToHeader;
        }

        void MoveToHeader(object sender, OnMoveToHeaderEventArgs e)
        {
            // For example, a request with OnCard true is ignored by the add tab (false) and
            // handled by the on-card tab. That tab scrolls with animation so the header sits at
            // the top, run through ThreadHelper on the UI thread.
            if (e.OnCard == _onCard)
                ThreadHelper.InvokeOnUIThread(() => ListCoupons.ScrollTo(e.HeaderItem, ScrollToPosition.Start, true));
        }
    }

    /// <summary>The coupons that can be added to the card.</summary>
    public class CouponsTabAddView : CouponsTabView
    {
        /// <summary>
        /// Add tab: onCard false, bound to CouponsItemsToAdd and to NoCouponsToAdd for its empty
        /// mode.
        /// </summary>
        public CouponsTabAddView() : base(false, nameof(CouponsViewModel.CouponsItemsToAdd), nameof(CouponsViewModel.NoCouponsToAdd))
        {
        }
    }

    /// <summary>The coupons on the card.</summary>
    public class CouponsTabOnCardView : CouponsTabView
    {
        /// <summary>
        /// On-card tab: onCard true, bound to CouponsItemsOnCard and NoCouponsOnCard.
        /// </summary>
        public CouponsTabOnCardView() : base(true, nameof(CouponsViewModel.CouponsItemsOnCard), nameof(CouponsViewModel.NoCouponsOnCard))
        {
        }
    }
}
