/*
 * Shows one coupon, or a swipeable carousel of coupons, taken from the cached coupon list and
 * chosen by an id in the navigation parameters. LoadDataAsync fills CouponsList once, on the UI
 * thread, and sets CarouselPosition; the command handlers then act on the coupon at that position.
 * Adding to the card calls the manager, then a background task waits, moves the carousel, waits
 * again and removes the coupon, closing the modal when none remain. The other commands add the
 * current coupon to the memo, open a scan popup to check it, or close the modal and switch to the
 * Memo tab.
 */
namespace Bill.UI.Coupons
{
    using Bill.Controls;
    using Bill.Core;
    using Bill.Data;
    using Bill.Models.Coupons;
    using Bill.Models.Services;
    using Bill.Services;
    using static Bill.Services.NorlavexService;
    using Bill.Services.Statistics;
    using Bill.Tools.Framework;
    using static Bill.Tools.Messages.Msg;
    using Bill.UI.Scan;
    using Bill.UI.TabControl;
    using GalaSoft.MvvmLight.Messaging;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Text;
    using System.Threading.Tasks;
    using Xamarin.Forms;

    public class CouponDetailsViewModel : ViewModelExtended
    {
        internal const string IdParameterKey = "id";
        internal const string FromListeMemoKey = "FromListeMemo";
        /// <summary>
        /// Used twice in AddToCardAsync, once before the carousel moves and once before the added
        /// coupon is removed, so each change stays visible for a second.
        /// </summary>
        private readonly TimeSpan CouponChangeStateTiming = TimeSpan.FromSeconds(1);
        private bool _onlySeeOne;
        private ObservableCollection<Coupon> _couponsList;
        private int _carouselPosition;
        private CouponsInfo _info;

        public CouponDetailsViewModel()
            : base(StatisticsInfo.Modules.Coupons, TrackView.None)
        {
        }

        /// <summary>
        /// Each read of these properties builds a new command around the handler.
        /// </summary>
        public CommandAsync CheckCouponCommand => new CommandAsync(CheckCouponAsync);

        public CommandAsync AddToCardCommand => new CommandAsync(AddToCardAsync);

        public CommandAsync AddCouponToMemoCommand => new CommandAsync(AddToMemoAsync);

        public Command GoToMemoCommand => new Command(GoToMemo);

        /// <summary>
        /// Computed on every read; AddToCardAsync checks it first and calls DiplayStatus to report
        /// a missing card number or network.
        /// </summary>
        public bool CanAdd => App.AppContext.CurrentAccount != null && !string.IsNullOrWhiteSpace(App.AppContext.FidelityCardNumber) && IsNetworkConnected;

        /// <summary>
        /// One-based for display: position 2 in a list of 5 gives "3/5". Empty for a single coupon
        /// or before the list exists.
        /// </summary>
        public string CouponIndexInfo
        {
            get
            {
                if (OnlySeeOne || CouponsList == null)
                {
                    return string.Empty;
                }

                return $"{CarouselPosition + 1}/{CouponsList.Count}";
            }
        }

        public bool OnlySeeOne
        {
            get
            {
                return _onlySeeOne;
            }

            set
            {
                this.Set(() => OnlySeeOne, ref _onlySeeOne, value);
            }
        }

        public int CarouselPosition
        {
            get
            {
                return _carouselPosition;
            }

            set
            {
                // Marshalled to the UI thread because AddToCardAsync changes the position from a
                // Task.Run task; the two dependent properties are raised with it.
                ThreadHelper.InvokeOnUIThread(() =>
                {
                    Set(() => CarouselPosition, ref _carouselPosition, value);
                    RaisePropertyChanged(nameof(CurrentCouponIsOnCard));
                    RaisePropertyChanged(nameof(CouponIndexInfo));
                });
            }
        }

        public ObservableCollection<Coupon> CouponsList
        {
            get
            {
                return _couponsList;
            }

            set
            {
                // OnlySeeOne is only recomputed when a new collection is assigned; Remove on the
                // existing collection skips this, which is why AddToCardAsync sets OnlySeeOne
                // itself.
                if (this.Set(() => CouponsList, ref _couponsList, value))
                {
                    OnlySeeOne = CouponsList.Count == 1;
                }
            }
        }

        public bool CurrentCouponIsOnCard
        {
            get
            {
                // Guards against a position past the end, which happens briefly while a coupon is
                // being removed after it goes on the card, and against -1 once the last one went.
                return IsLoaded && CouponsList != null && CarouselPosition >= 0 && CouponsList.Count > CarouselPosition && CouponsList[CarouselPosition].IsCouponOnCard;
            }
        }

        public override async Task OnAppearingAsync()
        {
            // Runs on every appearance, but the list is only built while CouponsList is null; the
            // network warning below is shown each time.
            await LoadDataAsync();
        }

        /// <inheritdoc />
        public override void OnNavigationCompleted()
        {
            base.OnNavigationCompleted();

            // Sets the same flags as the finally block in LoadDataAsync, once navigation
            // completes.
            IsLoading = false;
            IsLoaded = true;
        }

        private async Task LoadDataAsync()
        {
            if (CouponsList == null)
            {
                var couponId = Parameters.FirstOrDefault(parameter => parameter.Key == IdParameterKey)?.Value;
                var fromListeMemoKeyValue = Parameters.FirstOrDefault(parameter => parameter.Key == FromListeMemoKey)?.Value;

                // The coupon id is required. Without it the view shows its no-data state and does
                // not fetch anything. A missing FromListeMemo (a link carries only the id) is false.
                if (couponId == null)
                {
                    NoConnectionNoData = true;
                    return;
                }

                IsLoading = true;
                IsLoaded = false;

                // The view model's token cancels the cache fetch if the view goes away.
                _info = await DependencyService.Get<CRCCacheService>().GetOrFetchAsync<CouponsInfo>(ServiceDescriptor.LISTE_BONS, ViewModelCancellationToken);

                // Looked up in the full coupon data, not the filtered list. If no coupon matches,
                // the UI block returns early and leaves CouponsList null, so the next appearance
                // tries the load again.
                var selectedCoupon = _info.CouponData.FirstOrDefault(x => x.CouponId == couponId);
                ThreadHelper.InvokeOnUIThread(() =>
                {
                    // The finally clears the loading flags whether the coupon was missing, a
                    // branch completed or formatting threw.
                    try
                    {
                        if (selectedCoupon == null)
                        {
                            return;
                        }

                        // A true value opens memo mode, which shows only the selected coupon with
                        // no carousel.
                        if (!Convert.ToBoolean(fromListeMemoKeyValue))
                        {
                            // Browsing mode: only coupons in the same on-card state as the
                            // selected one, BA coupons excluded, BR first, then FENMELIN_CAISSE,
                            // keeping the manager's order within each group.
                            var validCoupons = CouponsManager.GetValidOrderedCoupons(_info)
                            .Where(c => c.IsCouponOnCard == selectedCoupon.IsCouponOnCard && c.Type != Coupon.CouponType.BA)
                            .OrderByDescending(c => c.Type == Coupon.CouponType.BR)
                            .ThenByDescending(c => c.Type == Coupon.CouponType.FENMELIN_CAISSE)
                            .ToList();

                            if (!validCoupons.Contains(selectedCoupon))
                            {
                                validCoupons.Insert(0, selectedCoupon);
                            }

                            // Conditions are written onto each coupon before the collection is
                            // built, so bound items already carry their text.
                            validCoupons.ForEach(coupon =>
                            {
                                coupon.Condition = FormatConditions(coupon, _info);
                            });

                            CouponsList = new ObservableCollection<Coupon>(validCoupons);

                            // Set after CouponsList so the index info and on-card state are raised
                            // against the new list. A selected coupon that is filtered out or
                            // invalid was put first above, so IndexOf always finds it.
                            CarouselPosition = validCoupons.IndexOf(selectedCoupon);
                        }
                        else
                        {
                            selectedCoupon.Condition = FormatConditions(selectedCoupon, _info);
                            CouponsList = new ObservableCollection<Coupon>
                            {
                                selectedCoupon,
                            };
                            // With one item the CouponsList setter has already set OnlySeeOne, so
                            // CouponIndexInfo stays empty.
                            CarouselPosition = 0;
                        }
                    }
                    finally
                    {
                        IsLoading = false;
                        IsLoaded = true;
                    }
                });
            }

            if (!IsNetworkConnected)
            {
                Messenger.Default.Send(new DisplayStatusMessage(TextResources.Commun_Bandeau_PasInternet, DisplayStatusMessage.Severity.Warning));
            }
        }

        /// <summary>
        /// AppendLine with a null string still writes a newline, so a missing AdditionalInfo or
        /// ValidationText leaves an empty line. BR coupons get the Ixnelia mentions, every other
        /// type the Fenmelin mentions.
        /// </summary>
        private string FormatConditions(Coupon coupon, CouponsInfo _couponsInfo)
        {
            var conditionStringBuilder = new StringBuilder();
            conditionStringBuilder.AppendLine(coupon.AdditionalInfo);
            conditionStringBuilder.AppendLine(coupon.ValidationText);
            conditionStringBuilder.AppendLine();

            if (!string.IsNullOrEmpty(coupon.LegalMentions))
            {
                conditionStringBuilder.AppendLine(coupon.LegalMentions);
                conditionStringBuilder.AppendLine();
            }

            if (coupon.Type == Coupon.CouponType.BR)
            {
                conditionStringBuilder.AppendLine(_couponsInfo.MentionsIxneliaText);
            }
            else
            {
                conditionStringBuilder.AppendLine(_couponsInfo.MentionsFenmelinText);
            }

            conditionStringBuilder.AppendLine();
            conditionStringBuilder.AppendLine(_couponsInfo.MentionsAdditional);

            return conditionStringBuilder.ToString();
        }

        private async Task AddToCardAsync()
        {
            if (!CanAdd)
            {
                DiplayStatus();
                return;
            }

            try
            {
                // Captured before the await so the removal below targets this coupon even after
                // the carousel has moved.
                var currentCoupon = CouponsList[CarouselPosition];

                IsLoading = true;

                var result = await CouponsManager.AddCouponIntoCard(_info, currentCoupon);

                // On failure the list and position are left as they were; IsLoading is cleared
                // here and again in the finally.
                if (!result)
                {
                    DiplayStatus();
                    ThreadHelper.InvokeOnUIThread(() =>
                    {
                        IsLoading = false;
                    });
                    return;
                }

                ThreadHelper.InvokeOnUIThread(() =>
                {
                    // Raised at once so the on-card state updates before the delayed move.
                    this.RaisePropertyChanged(nameof(CurrentCouponIsOnCard));

                    // Fire-and-forget: the command returns, and the finally clears IsLoading,
                    // while this task is still waiting. Exceptions thrown inside it are not
                    // observed.
                    _ = Task.Run(async () =>
                    {
                        await Task.Delay(CouponChangeStateTiming);

                        // Move to the next coupon if there is one, otherwise back one. With 3
                        // coupons at position 2 the position becomes 1; with a single coupon at 0
                        // it stays 0, and the list then empties and the modal closes.
                        if (CarouselPosition + 1 < CouponsList.Count)
                        {
                            CarouselPosition++;
                        }
                        else if (CarouselPosition > 0)
                        {
                            CarouselPosition--;
                        }

                        await Task.Delay(CouponChangeStateTiming);

                        ThreadHelper.InvokeOnUIThread(() =>
                        {
                            // Removing an item before the current position shifts the others left.
                            // With [A,B,C], A added at 0 and the carousel moved to 1 (B), removing
                            // A leaves B at 0, so the position drops to 0. If the carousel moved
                            // back instead (C added at 2, position 1), the removed index 2 is not
                            // below 1 and the position stays on B.
                            var removedIndex = CouponsList.IndexOf(currentCoupon);
                            CouponsList.Remove(currentCoupon);
                            if (removedIndex >= 0 && removedIndex < CarouselPosition)
                            {
                                CarouselPosition--;
                            }

                            // Set here because Remove does not go through the CouponsList setter.
                            OnlySeeOne = CouponsList.Count == 1;

                            if (!CouponsList.Any())
                            {
                                // Nothing left to show, so the modal closes.
                                NavigationService.PopModal(false, true, null);
                            }
                            else
                            {
                                this.RaisePropertyChanged(nameof(CurrentCouponIsOnCard));
                                this.RaisePropertyChanged(nameof(CouponIndexInfo));
                            }

                            // Refreshes the notification UI for the coupons origin after the list
                            // changes.
                            DependencyService.Get<NotificationService>().RegisterNotificationUI(NotificationRegisterOrigin.Bons, false);
                        });
                    });
                });

                // Sent right after the manager call succeeds, before the delayed move and removal
                // run.
                Messenger.Default.Send(new DataOnBonHasChangedFromModal());
            }
            finally
            {
                ThreadHelper.InvokeOnUIThread(() =>
                {
                    IsLoading = false;
                });
            }
        }

        private Task AddToMemoAsync()
        {
            // Acts on the coupon under the carousel.
            return CouponsManager.AddCouponToMemo(CouponsList[CarouselPosition]);
        }

        private void DiplayStatus()
        {
            // A missing card number is reported before a missing network; if both are present, no
            // message is sent.
            if (string.IsNullOrWhiteSpace(App.AppContext.FidelityCardNumber))
            {
                Messenger.Default.Send(new DisplayStatusMessage(TextResources.Coupon_Bandeau_PasFid, DisplayStatusMessage.Severity.Warning));
            }
            else if (!IsNetworkConnected)
            {
                Messenger.Default.Send(new DisplayStatusMessage(TextResources.Commun_Bandeau_PasInternet, DisplayStatusMessage.Severity.Warning));
            }
        }

        private async Task CheckCouponAsync()
        {
            // The listener is bound to the coupon shown when the command runs.
            var scanListener = new CouponOnCardScanListener(CouponsList[CarouselPosition]);

            var canScan = await ScanView.CanAccessToScan();
            // The popup accepts EAN_13 codes, allows manual entry, and gets the result of
            // CanAccessToScan through CanScan.
            await NavigationService.PushModal(new PopupScanViewModel(scanListener, new List<string> { "EAN_13" }, true, true)
            {
                SaisieManuelle = true,
                Tips = TextResources.Scan_ScanControle_ConseilProduit,
                CanScan = canScan
            },
            false, false);
        }

        private void GoToMemo()
        {
            // Closes this modal first, then announces the tab change and shows the Memo view in
            // the tab control.
            NavigationService.PopModal(false, true, null);
            Messenger.Default.Send(new CurrentTabPageChangedMsg { Tab = Tabs.Memo });
            NavigationService.ReplaceViewFromTabControl(Tabs.Memo, false);
        }
    }
}
