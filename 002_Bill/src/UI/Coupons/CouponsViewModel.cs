/*
 * Drives the coupons page. It loads a CouponsInfo snapshot through CouponsManager, either from the
 * CRC cache or from the server, and splits the coupons from GetValidOrderedCoupons into two bound
 * lists: coupons still to add and coupons already on the card. Each list is made of a header item
 * followed by its coupon items. LoadDataFromCache and LoadDataFromServer both go through
 * LoadAsync, which rebuilds the lists on the UI thread and records server or connection errors in
 * StatusMessage. Adding a coupon runs a timed sequence of states on its item, removes it from the
 * to-add list and reloads from cache. Messenger registrations made in the constructor trigger
 * server reloads until OnDisappearing unregisters them, and a cached key gates a tutorial overlay.
 */
using Bill.Extensions;
using Bill.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Bill.Models.Coupons;
using Bill.Services;
using Bill.Tools.Framework;
using static Bill.Tools.Messages.Msg;
using Bill.Tools.UI;
using Xamarin.Forms;
using Bill.Controls.Containers;
using Bill.Core.Collections;
using Bill.Controls;
using Bill.Data;
using Bill.UI.Compte;
using Bill.UI.Scan;
using Bill.ViewModels;
using GalaSoft.MvvmLight.Messaging;

namespace Bill.UI.Coupons
{
    /// <summary>
    /// ViewModel for the Coupons page
    /// </summary>
    public class CouponsViewModel : ViewModelCacheAware
    {
        /// <summary>
        /// Cache key whose non-empty value marks the tutorial as done. OnAppearing shows the
        /// onboarding while the value is missing, and HideTutorial writes it.
        /// </summary>
        internal const string IsDoneTutoKey = "IsDoneBonsTuto";

        /// <summary>
        /// Empty after a successful load; after a failed one it holds the exception's UIMessage. An
        /// empty value is what allows ActionsButtonAvailable and what suppresses the
        /// snapshot-message branch of DiplayStatus.
        /// </summary>
        public string StatusMessage { get; protected set; }
        public DisplayStatusMessage.Severity StatusMessageSeverity { get; protected set; }

        private string _magasin;
        /// <summary>
        /// Name of the current store, refreshed on every OnAppearing; null when there is no current
        /// store.
        /// </summary>
        public string Magasin
        {
            get
            {
                return _magasin;
            }
            private set
            {
                Set(() => Magasin, ref _magasin, value);
            }
        }

        /// <summary>
        /// Last loaded snapshot, shared by all list builders. It is replaced only when a fetch is
        /// actually made. A skipped cache read or a thrown exception leaves the previous snapshot
        /// in place, and the lists are then rebuilt from it.
        /// </summary>
        private CouponsInfo _couponsInfo;


        /// <summary>
        /// Starts true and is recomputed at the start of every LoadAsync from whether a current
        /// account exists. It gates the notification prompt and ActionsButtonAvailable.
        /// </summary>
        private bool _cardPresent = true;

        public bool CardPresent
        {
            get { return _cardPresent; }
            set
            {
                Set(() => CardPresent, ref _cardPresent, value);
            }
        }

        private bool _isOnBoardingVisible;
        /// <summary>
        /// True while the tutorial overlay should show. OnAppearing sets it when the tutorial key
        /// is missing, and HideTutorial clears it.
        /// </summary>
        public bool IsOnBoardingVisible
        {
            get
            {
                return _isOnBoardingVisible;
            }

            set
            {
                Set(() => IsOnBoardingVisible, ref _isOnBoardingVisible, value);
            }
        }

        private bool _startAnimationLottie;
        public bool StartAnimationLottie
        {
            get
            {
                return _startAnimationLottie;
            }

            set
            {
                Set(() => StartAnimationLottie, ref _startAnimationLottie, value);
            }
        }

        /// <summary>
        /// Coupons in the to-add list whose end date is at most this many days away get a
        /// remaining-days label.
        /// </summary>
        private const Int32 MaxDaysToDisplayRemainingLabel = 5;
        /// <summary>
        /// Delay used twice during an add: before a failed add reverts to NotAdded, and between
        /// AddSuccesfull and Disappearing on success.
        /// </summary>
        private readonly TimeSpan CouponChangeStateTiming = TimeSpan.FromSeconds(2);

        /// <summary>
        /// Each command property builds a new Command on every read, so each binding gets its own
        /// instance.
        /// </summary>
        public Command GoToRegisterFidelityCardCommand => new Command(GoToRegisterFidelityCard);
        /// <summary>
        /// GoToChangeHeader is started without being awaited.
        /// </summary>
        public Command<bool> ChangeHeaderCommand => new Command<bool>((onCard) => { GoToChangeHeader(onCard).FireAndForget(); });
        public Command<Coupon> ShowCouponCommand => new Command<Coupon>(ShowCoupon);
        public Command HideTutorialCommand => new Command(HideTutorial);
        public Command HasValidatedOptinCommand => new Command(HasValidatedOptin);

        /// <summary>
        /// Points at the most recently constructed instance and is never cleared here.
        /// </summary>
        internal static CouponsViewModel Current { get; private set; }

        public CouponsViewModel() : base(LoadingMode.LoadFromCacheThenServer, Services.Statistics.StatisticsInfo.Modules.Coupons, Services.NorlavexService.TrackView.None)
        {
            // The constructor publishes itself as Current before registering for messages.
            Current = this;

            // On an account change, the handler flips IsLoading/IsLoaded on the main thread around
            // a server reload. It also arms the on-card display flag, so the rebuild sends
            // NeedToDisplayCouponOnCard, and resends statistics once the reload is done.
            Messenger.Default.Register<CurrentAccountUpdatedMsg>(this, async (action) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsLoading = true;
                    IsLoaded = false;
                });

                _displayCouponsOnCardOnAppearingIfExist = true;
                await LoadDataFromServer();
                ResendStatistic();

                Device.BeginInvokeOnMainThread(() =>
                {
                    IsLoading = false;
                    IsLoaded = true;
                });
            });

            // Same reload bracket for changes reported by a coupon modal. This handler neither
            // arms the on-card display flag nor resends statistics.
            Messenger.Default.Register<DataOnBonHasChangedFromModal>(this, async (action) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsLoading = true;
                    IsLoaded = false;
                });

                await LoadDataFromServer();

                Device.BeginInvokeOnMainThread(() =>
                {
                    IsLoading = false;
                    IsLoaded = true;
                });
            });
        }

        public override void OnAppearing()
        {
            // Armed on each appearance, so the next LoadCouponsOnCard that finds coupons on the
            // card sends NeedToDisplayCouponOnCard once.
            _displayCouponsOnCardOnAppearingIfExist = true;

            Magasin = App.AppContext.CurrentMagasin?.Name;

            // This branch returns before base.OnAppearing, so the base behaviour on appearing
            // waits until HideTutorial stores the key and calls OnAppearing again. IsMc18 contexts
            // never see the tutorial.
            if (string.IsNullOrEmpty(CacheService.Current.GetStringValueIfExist(IsDoneTutoKey)) && !App.AppContext.IsMc18)
            {
                IsOnBoardingVisible = true;
                return;
            }

            base.OnAppearing();
        }

        public override void OnDisappearing(Boolean mustPersist = false)
        {
            base.OnDisappearing(mustPersist);

            // Removes every Messenger registration of this instance, including both made in the
            // constructor.
            Messenger.Default.Unregister(this);
        }

        /// <summary>
        /// Uses the CountAccessCouponView cache entry as a counter with three outcomes. If it is
        /// absent, it stores 1. If it is 1, it opens the notification registration UI and stores 2.
        /// Any other value does nothing. Example: three loads with a card give "store 1", then
        /// "prompt and store 2", then nothing. It runs only while CardPresent, and int.Parse throws
        /// if the stored text is not an integer.
        /// </summary>
        public void ShowPopinIncitationIfNeeded()
        {
            if (CardPresent)
            {
                var countView = CacheService.Current.GetStringValueIfExist("CountAccessCouponView");
 
                if (countView == null)
                {
                    int newCount = 1;
                    CacheService.Current.AddValueString<int>("CountAccessCouponView", newCount);
                }
                else
                {
                    int intCount = int.Parse(countView);
                    if (intCount == 1)
                    {
                        DependencyService.Get<NotificationService>().RegisterNotificationUI(NotificationRegisterOrigin.Bons, true);
                        intCount++;
                        CacheService.Current.AddValueString<int>("CountAccessCouponView", intCount);
                    }
                }
            }
            
        }

        /// <summary>
        /// Both overrides share LoadAsync and differ only in the forceServerData flag.
        /// </summary>
        public override Task<Boolean> LoadDataFromCache() => LoadAsync(false);
        public override Task<Boolean> LoadDataFromServer() => LoadAsync(true);

        #region User Actions
        /// <summary>
        /// Marks the current account as opted in locally, then reloads from the server without
        /// awaiting.
        /// </summary>
        private void HasValidatedOptin()
        {
            App.AppContext.CurrentAccount.OptinCom = true;

            LoadAsync(true).FireAndForget();
        }

        #endregion

        /// <summary>
        /// Loads coupons data from cache or server.
        /// </summary>
        /// <param name="forceServerData"> to force server data or not.</param>
        /// <returns><c>true</c> if the data was correctly loaded.</returns>
        private async Task<Boolean> LoadAsync(Boolean forceServerData = false)
        {
            try
            {

                // CardPresent is set first because ShowPopinIncitationIfNeeded and the finally
                // block both read it.
                CardPresent = App.AppContext.CurrentAccount != null;
                ShowPopinIncitationIfNeeded();
                // Server loads always fetch. Cache loads fetch only while the CRC entry for
                // LISTE_BONS is not invalidated. Otherwise _couponsInfo keeps its previous value,
                // and the lists are rebuilt from that value if it is not null.
                if (forceServerData)
                {
                    StatusMessageSeverity = DisplayStatusMessage.Severity.Unknown;
                    _couponsInfo = await CouponsManager.GetCouponData(true, ViewModelCancellationToken);
                }
                else if (!await DependencyService.Get<CRCCacheService>().IsInvalidated(Models.Services.ServiceDescriptor.LISTE_BONS))
                {
                    _couponsInfo = await CouponsManager.GetCouponData(false, ViewModelCancellationToken);
                }

                // Null here means no snapshot has ever been obtained, or the fetch returned null.
                // The finally block still runs and recomputes ActionsButtonAvailable.
                if (_couponsInfo == null)
                {
                    return false;
                }

                // Both collections are bound to the UI, so they are rebuilt on the UI thread,
                // along with clearing NoConnectionNoData.
                ThreadHelper.InvokeOnUIThread(() =>
                {
                    LoadCouponsOnCard();
                    LoadCouponsToAdd();

                    NoConnectionNoData = false;
                });
                // Clearing the status marks the load as successful for the finally block and for
                // later DiplayStatus calls.
                StatusMessage = string.Empty;
                StatusMessageSeverity = DisplayStatusMessage.Severity.Unknown;

                return true;
            }
            catch (Services.Http.ServerException e)
            {
                // Server errors are shown as Error and missing connectivity as Warning. Both keep
                // the exception's UIMessage and leave _couponsInfo unchanged.
                StatusMessageSeverity = DisplayStatusMessage.Severity.Error;

                StatusMessage = e.UIMessage;
                return false;
            }
            catch (Services.Http.NoConnectionException e)
            {
                StatusMessageSeverity = DisplayStatusMessage.Severity.Warning;

                StatusMessage = e.UIMessage;
                return false;
            }
            finally
            {
                // Add actions are enabled only with an empty status, an account and a network
                // connection. Example: after a NoConnectionException, StatusMessage is non-empty,
                // so the button stays off even when the card is present.
                ActionsButtonAvailable = string.IsNullOrEmpty(StatusMessage) && CardPresent && IsNetworkConnected;

                // After a server load, the current status is copied into the snapshot and written
                // back to the CRC cache, so a later cache load carries the same message. A failed
                // fetch keeps the old snapshot, so its error message is stored into that snapshot
                // too. The write is skipped when the message is unchanged.
                if (forceServerData && _couponsInfo != null && _couponsInfo.DataStatusMessage != StatusMessage)
                {
                    _couponsInfo.DataStatusMessage = StatusMessage;
                    _couponsInfo.DataStatusMessageSeverity = StatusMessageSeverity;
                    await DependencyService.Get<CRCCacheService>().InsertAsync(Models.Services.ServiceDescriptor.LISTE_BONS, 0, _couponsInfo);
                }
            }
        }

        /// <summary>
        /// Gets the Coupons sorted list.
        /// </summary>
        /// <param name="isCouponsOnCard">if set to <c>true</c> Get Coupons on the card, else Coupons not added on the card.</param>
        /// <returns>Returns the Coupons sorted list.</returns>
        private List<ICouponItem> GetCouponsMagasin(bool isCouponsOnCard)
        {
            // Builds one section: a header carrying the store name and coupon count, then one
            // CouponItem per BR coupon whose on-card flag matches, in the order
            // GetValidOrderedCoupons returns them. No match gives an empty list, so no header
            // appears. Each listed coupon's ValidationText is overwritten with its store-specific
            // text.
            List<ICouponItem> couponsMagasin = new List<ICouponItem>();

            //Magasin coupons
            List<Coupon> coupons = CouponsManager.GetValidOrderedCoupons(_couponsInfo).Where(c => c.Type == Coupon.CouponType.BR && c.IsCouponOnCard == isCouponsOnCard).ToList();
            if (coupons.Any())
            {
                string titleCouponMagasin = string.Format(TextResources.Coupon_SectionExclusif_Titre, App.AppContext.CurrentMagasin?.Name);
                couponsMagasin.Add(new CouponHeaderItem(titleCouponMagasin, coupons.Count, Coupon.CouponType.BR, isCouponsOnCard));
                foreach (Coupon c in coupons)
                {
                    c.ValidationText = c.CouponMagasinValidationText;
                    couponsMagasin.Add(new CouponItem(c, c.IsCouponOnCard));
                }
            }

            return couponsMagasin;
        }

        /// <summary>
        /// Gets the fenmelin coupons sorted list.
        /// </summary>
        /// <param name="isCouponsOnCard">if set to <c>true</c> Get Coupons on the card, else Coupons not added on the card.</param>
        /// <returns>Returns the fenmelin Coupons sorted list.</returns>
        private List<ICouponItem> GetCouponsFenmelin(bool isCouponsOnCard)
        {
            // Same section shape for FENMELIN_INTERNET coupons, with the header titled by the
            // current month name. Validity texts are set before the empty check, using the
            // template for the side of the card that the section is built for.
            List<ICouponItem> couponsFenmelinInternet = new List<ICouponItem>();

            //Fenmelin coupons
            List<Coupon> coupons = CouponsManager.GetValidOrderedCoupons(_couponsInfo).Where(c => c.Type == Coupon.CouponType.FENMELIN_INTERNET && c.IsCouponOnCard == isCouponsOnCard).ToList();
            foreach (Coupon c in coupons)
            {
                SetFenmelinValidityText(c, isCouponsOnCard);
            }

            if (coupons.Any())
            {
                string titleCouponFenmelin = string.Format(TextResources.Coupon_SectionFenmelin_Titre, DateTime.Now.ToMonthName());
                couponsFenmelinInternet.Add(new CouponHeaderItem(titleCouponFenmelin, coupons.Count, Coupon.CouponType.FENMELIN_INTERNET, isCouponsOnCard));
                foreach (Coupon c in coupons)
                {
                    couponsFenmelinInternet.Add(new CouponItem(c, c.IsCouponOnCard));
                }
            }

            return couponsFenmelinInternet;
        }

        /// <summary>
        /// Gets the fenmelin caisse coupons on card sorted list.
        /// </summary>
        /// <returns>Returns the fenmelin Coupons sorted list.</returns>
        private List<ICouponItem> GetCouponsPersonalizedOnCard()
        {
            // On-card-only section for FENMELIN_CAISSE coupons. LoadCouponsToAdd has no such
            // section, so these coupons never appear in the to-add list.
            List<ICouponItem> couponsFenmelinCaisse = new List<ICouponItem>();

            //fenmelin coupons personalized
            List<Coupon> coupons = CouponsManager.GetValidOrderedCoupons(_couponsInfo).Where(c => c.IsCouponOnCard && c.Type == Coupon.CouponType.FENMELIN_CAISSE).ToList();
            foreach (Coupon c in coupons)
            {
                SetFenmelinValidityText(c, true);
            }

            if (coupons.Any())
            {
                string titleCouponFenmelin = TextResources.Coupon_SectionPersonaliser_Titre;
                couponsFenmelinCaisse.Add(new CouponHeaderItem(titleCouponFenmelin, coupons.Count, Coupon.CouponType.FENMELIN_CAISSE, true));
                foreach (Coupon c in coupons)
                {
                    couponsFenmelinCaisse.Add(new CouponItem(c, c.IsCouponOnCard));
                }
            }

            return couponsFenmelinCaisse;
        }

        void ShowCoupon(Coupon coupon)
        {
            // Opens the details modal for the coupon by id. FromListeMemo is passed as the text of
            // false.ToString(), which is "False". The push is not awaited.
            CouponDetailsViewModel viewModel = new CouponDetailsViewModel();
            viewModel.AddParameter("id", coupon.CouponId);
            viewModel.AddParameter("FromListeMemo", false.ToString());
            NavigationService.PushModal(viewModel).FireAndForget();
        }

        // Diplay if a message is available
        private void DiplayStatus(Boolean displayNoFid = true)
        {
            // StatusMessage only acts as a switch here. The message sent is the one stored in the
            // snapshot, which LoadAsync keeps in step with StatusMessage after server loads.
            if (!string.IsNullOrEmpty(StatusMessage) && _couponsInfo != null)
            {
                Messenger.Default.Send(new DisplayStatusMessage(_couponsInfo.DataStatusMessage, _couponsInfo.DataStatusMessageSeverity));
            }

            // The no-card warning is sent only when displayNoFid is set, no status message exists
            // and there is no current account.
            if (displayNoFid && string.IsNullOrEmpty(StatusMessage) && App.AppContext.CurrentAccount == null)
            {
                Messenger.Default.Send(new DisplayStatusMessage(Bill.Data.TextResources.Coupon_Bandeau_PasFid, DisplayStatusMessage.Severity.Warning));
            }
        }

        /// <summary>
        /// Sets the fenmelin validity text.
        /// </summary>
        /// <param name="coupon">The coupon.</param>
        /// <param name="isCouponsOnCard">if set to <c>true</c> [is coupons on card].</param>
        private void SetFenmelinValidityText(Coupon coupon, bool isCouponsOnCard)
        {
            // Returns without change when either the coupon or the snapshot is null.
            if (coupon == null || _couponsInfo == null)
            {
                return;
            }

            // The end date is formatted once and passed as the single format argument of the
            // snapshot's template. The validity template is used for coupons on the card, and the
            // availability template for coupons still to add.
            string availabilityEventEndDate  = coupon.ActivationEndDate.ToFormattedAbstractDate();

            coupon.ValidationText = string.Format(isCouponsOnCard ? _couponsInfo.ValidityExpirationDateText : _couponsInfo.AvailabilityExpirationDateText, availabilityEventEndDate);
        }

        void GoToRegisterFidelityCard()
        {
            // Opens the fidelity-card registration modal without awaiting it.
            NavigationService.PushModal<RegisterFidelityCardViewModel>().FireAndForget();
        }

        /// <summary>
        /// Request the action picker to display headers and move to the selected one in the given collection
        /// </summary>
        /// <param name="onCard">If action is for items on card</param>
        /// <returns>Async task</returns>
        private async Task GoToChangeHeader(Boolean onCard)
        {
            // With one header or none there is nothing to jump to, so no picker is shown.
            var itemsCollection = onCard ? CouponsItemsOnCard : CouponsItemsToAdd;
            var headerItems = itemsCollection.OfType<CouponHeaderItem>().ToList();
            if (headerItems.Count <= 1)
            {
                return;
            }
            // Headers are listed and matched back by their ToString text. If two headers render
            // the same text, the first one wins. A choice that matches no header raises nothing.
            string[] actions = headerItems.Select(headerItem => headerItem.ToString()).ToArray();

            var actionResponse = await ContextActionsHelper.RequestChoice(string.Empty, actions);
            CouponHeaderItem desiredHeaderItem = headerItems.FirstOrDefault(headerItem => headerItem.ToString() == actionResponse.Choice);
            if (desiredHeaderItem != null)
            {
                //Request to the page to do the action
                OnMoveToHeaderAsked?.Invoke(this, new OnMoveToHeaderEventArgs(desiredHeaderItem, onCard));
            }
        }

        private void HideTutorial()
        {
            // Storing the key before calling OnAppearing makes the tutorial check pass, so this
            // second OnAppearing continues into base.OnAppearing.
            CacheService.Current.AddValueString(IsDoneTutoKey, true.ToString());
            IsOnBoardingVisible = false;
            OnAppearing();
        }

        #region Page header view

        /// <summary>
        /// Command to add a coupon to the card
        /// </summary>
        public Command<Coupon> AddCouponCommand => new Command<Coupon>(async (coupon) => await AddCouponIntoCard(coupon));

        /// <summary>
        /// Updated in place by Add or ReplaceRange rather than replaced, unlike CouponsItemsOnCard.
        /// </summary>
        private ObservableRangeCollection<ICouponItem> _couponItemsToAdd = new ObservableRangeCollection<ICouponItem>();
        /// <summary>
        /// Displayed list of coupons to add
        /// </summary>
        public ObservableRangeCollection<ICouponItem> CouponsItemsToAdd
        {
            get
            {
                return _couponItemsToAdd;
            }

            set
            {
                Set(() => CouponsItemsToAdd, ref _couponItemsToAdd, value);
            }
        }

        private int _couponsItemsToAddCount;
        public int CouponsItemsToAddCount
        {
            get
            {
                return _couponsItemsToAddCount;
            }

            set
            {
                Set(() => CouponsItemsToAddCount, ref _couponsItemsToAddCount, value);
                // Setting the count also derives NoCouponsToAdd, so the empty state follows every
                // refresh.
                NoCouponsToAdd = _couponsItemsToAddCount == 0;
            }
        }

        private Boolean _noCouponsToAdd;
        public Boolean NoCouponsToAdd
        {
            get
            {
                return _noCouponsToAdd;
            }

            set
            {
                Set(() => NoCouponsToAdd, ref _noCouponsToAdd, value);
            }
        }

        private Boolean _actionsButtonAvailable;
        public Boolean ActionsButtonAvailable
        {
            get
            {
                return _actionsButtonAvailable;
            }

            set
            {
                Set(() => ActionsButtonAvailable, ref _actionsButtonAvailable, value);
            }
        }

        /// <summary>
        /// Loads coupons to display in the "To Add" section
        /// </summary>
        private void LoadCouponsToAdd()
        {
            // Builds store coupons first, then FENMELIN_INTERNET coupons that are not on the card.
            // Remaining-day texts, swipe handlers, first-header marking and indexes are applied
            // only when the new list differs from the displayed one. Otherwise the displayed
            // items, with their current state, are kept, and only the count is refreshed.
            List<ICouponItem> list = new List<ICouponItem>();

            //Generates items to display
            list.AddRange(GetCouponsMagasin(false));
            list.AddRange(GetCouponsFenmelin(false));

            //If data is different
            if (CouponsItemsToAdd.IsEqualWith<IList<ICouponItem>>(list) == false)
            {
                //Generates last day text for each coupon item with generated info
                foreach (Coupon coupon in list.OfType<CouponItem>().Select(item => item.Coupon))
                {
                    // Days left are the ceiling of the span from today's midnight to the end date.
                    // Example: an end two days ahead at 14:00 gives 2.58, so 3, and the
                    // multiple-days text. An end later today gives 1 and the single-day text. An
                    // end at today's midnight or earlier gives 0 or less and the last-day text.
                    // Above 5, any earlier text is left as it was.
                    int remainingDays = (int)Math.Ceiling((coupon.ActivationEndDate - DateTime.Now.Date).TotalDays);
                    if (remainingDays <= MaxDaysToDisplayRemainingLabel)
                    {
                        if (remainingDays > 1)
                        {
                            coupon.CouponLastRemainingDaysText = string.Format(TextResources.Coupon_JourRestant_Multiple, remainingDays);
                        }
                        else if (remainingDays == 1)
                        {
                            coupon.CouponLastRemainingDaysText = string.Format(TextResources.Coupon_JourRestant_Simple, remainingDays);
                        }
                        else
                        {
                            coupon.CouponLastRemainingDaysText = TextResources.Coupon_JourRestant_Dernier;
                        }
                    }
                }


                //Adds On swipped action for coupons items
                foreach (ICouponItem item in list)
                {
                    // Only items implementing ISwipeableItem get the handler. The handler ignores
                    // anything that is not a CouponItem with a coupon.
                    ISwipeableItem swipeableItem = item as ISwipeableItem;
                    if (swipeableItem != null)
                    {
                        // A swipe starts the add on the UI thread. AddCouponIntoCard marshals its
                        // later UI updates back through ThreadHelper.
                        swipeableItem.OnSwippedAction = (ISwipeableItem swippedItem) =>
                        {
                            var couponItem = swippedItem as CouponItem;
                            if (couponItem?.Coupon != null)
                            {
                                ThreadHelper.InvokeOnUIThread(async () =>
                                {
                                    await AddCouponIntoCard(couponItem.Coupon);
                                });
                            }
                        };
                    }
                }

                //Marks first header item as first one (always visible)
                CouponHeaderItem firstHeaderItem = list.OfType<CouponHeaderItem>().FirstOrDefault();
                if (firstHeaderItem != null)
                {
                    firstHeaderItem.IsFirstHeaderItem = true;
                }

                //Reset coupon indexes
                int currentItemIndex = 0;
                // Indexes run over the whole list, headers included. Example: header, coupon,
                // coupon, header gives 0, 1, 2, 3.
                foreach (ICouponItem item in list)
                {
                    item.Index = currentItemIndex;
                    currentItemIndex++;
                }

                //Refreshes the published collection
                if (CouponsItemsToAdd.Any() == false)
                {
                    foreach (ICouponItem item in list)
                    {
                        CouponsItemsToAdd.Add(item);
                    }
                }
                else
                {
                    CouponsItemsToAdd.ReplaceRange(list);
                }
            }

            // Runs even when the list was unchanged, so the count and NoCouponsToAdd always match
            // the collection.
            RefreshCouponsItemsToAddCount();
        }

        /// <summary>
        /// Refreshes the count of coupons displayed in the "To Add" section
        /// </summary>
        private void RefreshCouponsItemsToAddCount()
        {
            // Headers are excluded. Example: one header with 2 coupons counts as 2.
            CouponsItemsToAddCount = CouponsItemsToAdd.Count(couponItem => couponItem is CouponHeaderItem == false);
        }

        /// <summary>
        /// Adds a coupon into the card
        /// </summary>
        /// <param name="coupon">Coupon to add to the card</param>
        private async Task AddCouponIntoCard(Coupon coupon)
        {
            // When adds are disabled, the reason is shown through DiplayStatus and no add is
            // attempted.
            if (!ActionsButtonAvailable)
            {
                DiplayStatus();
                return;
            }

            if (_couponsInfo != null && coupon != null)
            {
                //Get impacted coupon item in the UI list
                CouponItem impactedCouponItem = CouponsItemsToAdd.OfType<CouponItem>().FirstOrDefault(couponItem => couponItem.Coupon.CouponId == coupon.CouponId);
                // The coupon is looked up by CouponId in the to-add list only. If it is not shown
                // there, the add stops.
                if (impactedCouponItem == null)
                {
                    return;
                }
                // From here the item's State drives its display. It goes to NotAdded on a failed
                // call, or through AddSuccesfull and then Disappearing on success.
                impactedCouponItem.State = CouponItem.CouponState.AddInProgress;

                // A coupon already flagged as on the card only gets an information popup, and the
                // service is not called.
                if (impactedCouponItem.Coupon.IsCouponOnCard)
                {
                    MessageHelper.DisplayInformation(TextResources.Coupon_DejaSurCarte_TitrePopUp, TextResources.Coupon_DejaSurCarte_DescriptionPopUp);
                    return;
                }
                else
                {
                    //Call service to add the coupon to the card
                    if (!await CouponsManager.AddCouponIntoCard(_couponsInfo, impactedCouponItem.Coupon))
                    {
                        // On a failed service call, the in-progress state stays visible for the
                        // delay before reverting to NotAdded on the UI thread.
                        await Task.Delay(CouponChangeStateTiming);
                        ThreadHelper.InvokeOnUIThread(() =>
                        {
                            impactedCouponItem.State = CouponItem.CouponState.NotAdded;
                        });
                        return;
                    }
                }

                //Update data and sync cache
                ThreadHelper.InvokeOnUIThread(async () =>
                {
                    //Marks coupon as added into card
                    coupon.IsCouponOnCard = true;
                    
                    //Refresh Fenmelin labels to update wording
                    if (impactedCouponItem.Coupon.Type == Coupon.CouponType.FENMELIN_CAISSE || impactedCouponItem.Coupon.Type == Coupon.CouponType.FENMELIN_INTERNET )
                    {
                        // Fenmelin coupons switch to the on-card validity template; store coupons
                        // keep their text.
                        SetFenmelinValidityText(coupon, true);
                    }

                    impactedCouponItem.State = CouponItem.CouponState.AddSuccesfull;
                    //Wait for userto read and see "added" col
                    await Task.Delay(CouponChangeStateTiming);

                    //Now starts removinf UI
                    ThreadHelper.InvokeOnUIThread(() =>
                    {
                        // The item leaves the to-add list, and the header of its type loses one
                        // from its count. The header itself stays, even at zero, until the next
                        // rebuild.
                        impactedCouponItem.State = CouponItem.CouponState.Disappearing;
                        CouponsItemsToAdd.Remove(impactedCouponItem);

                        CouponHeaderItem impactedHeaderItem = CouponsItemsToAdd.OfType<CouponHeaderItem>().FirstOrDefault(item => item.CouponsType == impactedCouponItem.Coupon.Type);
                        if (impactedHeaderItem != null)
                        {
                            impactedHeaderItem.Count--;
                        }

                        //Reloads the data so the "On card" tab is refreshed
                        Task.Run(async () =>
                        {
                            // This runs off the UI thread through LoadAsync(false). If the CRC
                            // entry is invalidated, no fetch happens and both lists are rebuilt
                            // from the in-memory snapshot. The notification prompt is requested
                            // with false once the reload finishes.
                            await LoadDataFromCache();

                            //autoshow notification register popup
                            DependencyService.Get<NotificationService>().RegisterNotificationUI(NotificationRegisterOrigin.Bons, false);

                        });
                    });

                });
            }
        }

        #endregion

        #region Page body view

        /// <summary>
        /// Subscribers receive the chosen header and whether it belongs to the on-card list.
        /// </summary>
        internal event EventHandler<OnMoveToHeaderEventArgs> OnMoveToHeaderAsked;

        #endregion

        #region Coupons on card actions
        /// <summary>
        /// CheckCouponCommand opens the scan popup through CheckCoupon. AddCouponToMemoCommand
        /// hands the coupon straight to CouponsManager.AddCouponToMemo.
        /// </summary>
        public Command<Coupon> CheckCouponCommand => new Command<Coupon>(CheckCoupon);
        public Command<Coupon> AddCouponToMemoCommand => new Command<Coupon>(async (coupon) => await CouponsManager.AddCouponToMemo(coupon));

        private ObservableCollection<ICouponItem> _couponsItemsOnCard = new ObservableCollection<ICouponItem>();
        /// <summary>
        /// Replaced as a whole by LoadCouponsOnCard when its content changes, so bindings see a
        /// property change rather than item-level notifications.
        /// </summary>
        public ObservableCollection<ICouponItem> CouponsItemsOnCard
        {
            get
            {
                return _couponsItemsOnCard;
            }

            set
            {
                Set(() => CouponsItemsOnCard, ref _couponsItemsOnCard, value);
            }
        }

        private int _couponsItemsOnCardCount;
        public int CouponsItemsOnCardCount
        {
            get
            {
                return _couponsItemsOnCardCount;
            }

            set
            {
                Set(() => CouponsItemsOnCardCount, ref _couponsItemsOnCardCount, value);
                // Setting the count also derives NoCouponsOnCard.
                NoCouponsOnCard = _couponsItemsOnCardCount == 0;
            }
        }

        private Boolean _noCouponsOnCard;
        public Boolean NoCouponsOnCard
        {
            get
            {
                return _noCouponsOnCard;
            }

            set
            {
                Set(() => NoCouponsOnCard, ref _noCouponsOnCard, value);
            }
        }

        /// <summary>
        /// Set by OnAppearing and by the account-change handler. It is consumed and cleared by the
        /// next LoadCouponsOnCard, whatever that call finds.
        /// </summary>
        private Boolean _displayCouponsOnCardOnAppearingIfExist;

        private void LoadCouponsOnCard()
        {
            // Sections are ordered store coupons, personalised FENMELIN_CAISSE coupons, then
            // FENMELIN_INTERNET coupons. This list gets only first-header marking, with no
            // indexes, remaining-day texts or swipe handlers.
            List<ICouponItem> list = new List<ICouponItem>();

            //Generates items to display
            list.AddRange(GetCouponsMagasin(true));
            list.AddRange(GetCouponsPersonalizedOnCard());
            list.AddRange(GetCouponsFenmelin(true));

            //If data is different
            if (CouponsItemsOnCard.IsEqualWith<IList<ICouponItem>>(list) == false)
            {
                //Marks first header item as first one (always visible)
                CouponHeaderItem firstHeaderItem = list.OfType<CouponHeaderItem>().FirstOrDefault();
                if (firstHeaderItem != null)
                {
                    firstHeaderItem.IsFirstHeaderItem = true;
                }

                //Refreshes the published collection
                CouponsItemsOnCard = new ObservableCollection<ICouponItem>(list);
            }

            RefreshCouponsOnCardCount();

            // NeedToDisplayCouponOnCard is sent at most once per arming of the flag, and only when
            // at least one coupon item, not a header, is on the card.
            if (CouponsItemsOnCardCount > 0 && _displayCouponsOnCardOnAppearingIfExist)
            {
                Messenger.Default.Send(new NeedToDisplayCouponOnCard());
            }

            _displayCouponsOnCardOnAppearingIfExist = false;
        }

        /// <summary>
        /// Refreshes the count of coupons displayed in the "On Card" section
        /// </summary>
        private void RefreshCouponsOnCardCount()
        {
            // Same header-excluding count as the to-add list.
            CouponsItemsOnCardCount = CouponsItemsOnCard.Count(couponItem => couponItem is CouponHeaderItem == false);
        }

        /// <summary>
        /// Checks the coupon.
        /// </summary>
        /// <param name="coupon">The coupon.</param>
        void CheckCoupon(Coupon coupon)
        {
            // Starts the asynchronous check without awaiting it, so the command returns
            // immediately.
            CheckCouponAsync(coupon).FireAndForget();
        }

        async Task CheckCouponAsync(Coupon coupon)
        {
            // The scan modal is pushed whatever the access result. CanScan carries that result,
            // and manual entry is enabled regardless. Only EAN_13 codes are requested, and the
            // listener is bound to this coupon.
            var canAccessToScan = await ScanView.CanAccessToScan();
            CouponOnCardScanListener scanListener = new CouponOnCardScanListener(coupon);
            await NavigationService.PushModal(new PopupScanViewModel(scanListener, new List<string>() { "EAN_13" }, true, true)
            {
                SaisieManuelle = true,
                Tips = TextResources.Scan_ScanControle_ConseilProduit,
                CanScan = canAccessToScan
            }, false, false);
        }
        #endregion
    }
}
