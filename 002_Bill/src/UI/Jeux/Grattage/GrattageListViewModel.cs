/*
 * Backs a screen that lists scratch-card games and opens a card when it is selected. Showing the
 * page registers messenger handlers if needed and then runs PreLoad. PreLoad shows the tutorial
 * while its cache key is empty; otherwise, when online, it loads the list once. Load fetches the
 * settings and then the card list from the server, and publishes the displayed games and the
 * unplayed count on the UI thread. Selecting an unplayed card may first push the game's rules
 * popin, which opens the card itself after validation. Disappearing drops every messenger
 * registration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bill.Core;
using Bill.Data;
using Bill.Helpers;
using Bill.Models.Jeux;
using Bill.Models.Services;
using Bill.Models.Settings;
using Bill.Services;
using static Bill.Services.NorlavexService;
using Bill.Services.Http;
using Bill.Services.Statistics;
using Bill.Tools.Framework;
using static Bill.Tools.Messages.Msg;
using Bill.UI.Compte;
using Bill.UI.Divers;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Bill.UI.Jeux.Grattage
{
    public class GrattageListViewModel : ViewModelExtended
    {
        internal const string RootLink = "jeux/grattage";

        /// <summary>
        /// Prefix joined with a game's IdRule to form the game name passed to the rules screen and
        /// used for its settings key: IdRule 12 gives "JeuGrattage12".
        /// </summary>
        internal const string CST_GAME_NAME = "JeuGrattage";

        /// <summary>
        /// Cache key whose non-empty value marks the tutorial as seen. HideTutorial writes "True"
        /// under it and PreLoad reads it.
        /// </summary>
        public const string IsDoneTutoKey = "IsDoneTuto";

        private const string OPTIONS_REGLEMENT = "Consulter le règlement";

        /// <summary>
        /// Filled by LoadSettings. CheckReglement searches its MSettings for the rules acceptance
        /// key, and Load stops early while it is null.
        /// </summary>
        private Bill.Models.Settings.Settings _settingsReglement;

        private List<ScratchingGame> _groupingCardList;
        private bool _isOnBoardingVisible;
        /// <summary>
        /// Full list from the last load that had at least one card, games without cards included.
        /// HasReglement reads it.
        /// </summary>
        private List<ScratchingGame> _allGames;
        private string _countUnplayedCard;
        /// <summary>
        /// Lets OnAppearingAsync skip registering again when the constructor or an earlier
        /// appearance has already registered.
        /// </summary>
        private bool _messagesRegistered;

        public Command<ScratchingGame> ShowGameReglementCommand => new Command<ScratchingGame>(ShowGameReglement);

        public Command CardSelectedCmd => new Command(CardSelected);

        public Command RefreshCommand => new CommandAsync(Refresh);

        public Command GoToRegisterFidelityCardCommand => new Command(GoToRegisterFidelityCard);
        public Command HideTutorialCommand => new Command(HideTutorial);

        /// <summary>
        /// NavBarColor and IsReady are derived from this flag, so both are raised on every set,
        /// even when the value does not change.
        /// </summary>
        public bool IsOnBoardingVisible
        {
            get => _isOnBoardingVisible;
            set
            {
                Set(() => IsOnBoardingVisible, ref _isOnBoardingVisible, value);
                RaisePropertyChanged(nameof(NavBarColor));
                RaisePropertyChanged(nameof(IsReady));
            }
        }

        public Color NavBarColor => IsOnBoardingVisible
            ? Color.White
            : (Color) Application.Current.Resources["TormeliaGrattageColor"];

        /// <summary>
        /// An IdRule of 0 counts as "no rules". This stays false until a load has assigned
        /// _allGames.
        /// </summary>
        public bool HasReglement => _allGames != null && _allGames.Any(x => x.IdRule != 0);

        public bool IsRegistrationNeeded => App.AppContext.CurrentAccount == null;
        /// <summary>
        /// Ready only when the tutorial is hidden and an account exists.
        /// </summary>
        public bool IsReady => !IsOnBoardingVisible && !IsRegistrationNeeded;
        public bool CanGoBack => NavigationService.CanGoBack;

        public bool HasNoCard => GroupingCardsList == null || !GroupingCardsList.Any();

        public List<ScratchingGame> GroupingCardsList
        {
            get => _groupingCardList;

            set
            {
                // Dependent properties are raised only when Set reports a change, that is, when a
                // different list instance is assigned.
                if (Set(() => GroupingCardsList, ref _groupingCardList, value))
                {
                    RaisePropertyChanged(() => HasNoCard);
                    RaisePropertyChanged(() => HasReglement);
                }
            }
        }

        public string CountUnplayedCard
        {
            get => _countUnplayedCard;
            set => Set(() => CountUnplayedCard, ref _countUnplayedCard, value);
        }
        /// <summary>
        /// Handlers are registered here, so _messagesRegistered is already true when the page first
        /// appears.
        /// </summary>
        public GrattageListViewModel() : base(StatisticsInfo.Modules.Grattage, TrackView.GrattageHome)
        {
            RegisterMessages();
        }

        private void RegisterMessages()
        {
            Messenger.Default.Register<string>(this, msg =>
            {
                // A plain string message asks for a full reload, with the loading indicator shown
                // and not awaited.
                if (msg == "GrattageListViewChanged")
                {
                    if (GroupingCardsList != null && GroupingCardsList.Count > 0)
                    {
                        // Clear empties the same list instance, so assigning it would not count as
                        // a change and the property is raised by hand.
                        GroupingCardsList.Clear();
                        RaisePropertyChanged(() => GroupingCardsList);
                    }

                    Load(true).FireAndForget();
                }
            });

            Messenger.Default.Register<CurrentAccountUpdatedMsg>(this, (msg) =>
            {
                // Runs on a pool thread. It raises the registration state first, then reloads, and
                // resends statistics only once loading ends.
                Task.Run(async () =>
                {
                    RaisePropertyChanged(() => IsRegistrationNeeded);
                    RaisePropertyChanged(() => IsReady);
                    await Load(true);
                    ResendStatistic();
                });
            });
            _messagesRegistered = true;
        }

        public override void OnDisappearing(bool mustPersist = false)
        {
            base.OnDisappearing(mustPersist);
            // Unregisters every message handler of this instance. They are registered again when
            // the page appears again.
            Messenger.Default.Unregister(this);
            _messagesRegistered = false;
        }

        public override Task OnAppearingAsync()
        {
            // After OnDisappearing has unregistered everything, the handlers are added again here.
            if (!_messagesRegistered)
            {
                RegisterMessages();
            }
            // The navigation stack may have changed while the page was hidden, so CanGoBack is
            // raised again.
            RaisePropertyChanged(nameof(CanGoBack));
            return PreLoad();
        }

        private async Task PreLoad()
        {
            // Until the tutorial is dismissed, nothing is loaded. HideTutorial comes back through
            // here once the key is set.
            if (string.IsNullOrEmpty(CacheService.Current.GetStringValueIfExist(IsDoneTutoKey)))
            {
                ThreadHelper.InvokeOnUIThread(() => IsOnBoardingVisible = true);
                return;
            }

            if (IsNetworkConnected)
            {
                // A completed Load always assigns a list, possibly an empty one, so later
                // appearances keep it. Refresh and the messages reload it.
                if (GroupingCardsList == null)
                {
                    await Load(true);
                }
            }
            else
            {
                // Offline, the current list is kept and only the no-data flag and a warning are
                // raised.
                ThreadHelper.InvokeOnUIThread(() => NoConnectionNoData = true);
                Messenger.Default.Send(new DisplayStatusMessage(DisplayStatusMessage.GeneralMessage.NoConnexion,
                    (DisplayStatusMessage.Severity.Warning)));
            }
        }

        /// <summary>
        /// Shows the refresh indicator instead of IsLoading, because Load(false) sets IsLoading to
        /// false. The finally clears the indicator even if Load throws.
        /// </summary>
        private async Task Refresh()
        {
            ThreadHelper.InvokeOnUIThread(() =>
            {
                IsRefreshing = true;
            });
            try
            {
                if (IsNetworkConnected)
                {
                    await Load(false);
                }
                else
                {
                    Messenger.Default.Send(new DisplayStatusMessage(DisplayStatusMessage.GeneralMessage.NoConnexion,
                        (DisplayStatusMessage.Severity.Warning)));
                }
            }
            finally
            {
                ThreadHelper.InvokeOnUIThread(() =>
                {
                    IsRefreshing = false;
                }, true);
            }
        }

        /// <summary>
        /// With forceUpdate false the cache may answer. CheckReglement forces it after a rules
        /// acceptance.
        /// </summary>
        private async Task LoadSettings(bool forceUpdate = false)
        {
            _settingsReglement = await DependencyService.Get<CRCCacheService>()
                .GetOrFetchAsync<Bill.Models.Settings.Settings>(ServiceDescriptor.GET_SETTINGS,
                    ViewModelCancellationToken, forceUpdate);
        }

        /// <summary>
        /// The argument only chooses whether IsLoading shows during the load. Each early exit shows
        /// an empty list with the singular text for 0.
        /// </summary>
        private async Task Load(bool isNotRefreshing = true)
        {
            try
            {
                IsLoading = isNotRefreshing;

                // No forced update here, so the settings may come from the cache.
                await LoadSettings();

                if (_settingsReglement == null)
                {
                    ThreadHelper.InvokeOnUIThread(() =>
                    {
                        GroupingCardsList = new List<ScratchingGame>();
                        CountUnplayedCard = string.Format(TextResources.Jeux_Grattage_QuantiteNonJouerSingulier, 0);
                    });
                    return;
                }

                // Asked of the server, as the Weko screen does, so a scratched card leaves "À jouer".
                var cardsGameList = await DependencyService.Get<CRCCacheService>()
                    .GetOrFetchAsync<List<ScratchingGame>>(ServiceDescriptor.GET_SCRATCHINGCARD,
                        ViewModelCancellationToken, true);

                if (cardsGameList == null)
                {
                    ThreadHelper.InvokeOnUIThread(() =>
                    {
                        GroupingCardsList = new List<ScratchingGame>();
                        CountUnplayedCard = string.Format(TextResources.Jeux_Grattage_QuantiteNonJouerSingulier, 0);
                    });
                    return;
                }

                // True when at least one game holds at least one card. Games with empty CardList
                // lists alone count as "no cards".
                bool isListNotEmpty = cardsGameList.Any(j => j.CardList.Any());
                if (!isListNotEmpty)
                {
                    ThreadHelper.InvokeOnUIThread(() =>
                    {
                        GroupingCardsList = new List<ScratchingGame>();
                        CountUnplayedCard = string.Format(TextResources.Jeux_Grattage_QuantiteNonJouerSingulier, 0);
                    });
                    return;
                }

                ThreadHelper.InvokeOnUIThread(() =>
                {
                    _allGames = cardsGameList;
                    // Unplayed cards are summed over all games. Games with 2 and 1 unplayed give 3
                    // and the plural text; a total of 0 or 1 takes the singular one.
                    int countNumberUnplayed = cardsGameList.Sum(toto => toto.CardList.Count(game => game.IsNotPlayed));
                    if (countNumberUnplayed > 1)
                    {
                        CountUnplayedCard = string.Format(TextResources.Jeux_Grattage_QuantiteNonJouer,
                            countNumberUnplayed);
                    }
                    else
                    {
                        CountUnplayedCard =
                            string.Format(TextResources.Jeux_Grattage_QuantiteNonJouerSingulier,
                                countNumberUnplayed);
                    }
                    // Games with no cards are hidden from the display, while _allGames keeps them.
                    GroupingCardsList = cardsGameList.Where(j => j.CardList.Any()).ToList();
                });
            }

            finally
            {
                // This also runs after the early returns, so the flags reset on every path, and
                // NoConnectionNoData is cleared even on failure.
                IsLoading = false;
                IsLoaded = true;
                NoConnectionNoData = false;
            }
        }

        private void GoToRegisterFidelityCard(object obj)
        {
            NavigationService.PushModal<RegisterFidelityCardViewModel>(true);
        }

        private void CardSelected(object cardObject)
        {
            // The command parameter must be a ScratchingCard; any other type makes the cast throw.
            ScratchingCard card = (ScratchingCard) cardObject;

            if (!IsNetworkConnected)
            {
                MessageHelper.DisplayError(TextResources.Jeux_ListeGrattage_TitrePasConnexion,
                    TextResources.Jeux_ListeGrattage_PasConnexion);
                return;
            }

            // Played cards do nothing. The parent is the displayed game whose CardList contains
            // this card.
            if (card.IsNotPlayed)
            {
                var parentGame =
                    GroupingCardsList.Find(grouping => grouping.CardList.Contains(card));

                if (CheckReglement(card, parentGame))
                {
                    ShowCard(card);
                }
            }
        }

        /// <summary>
        /// Returns true when the card can open at once. It returns false after pushing the rules
        /// popin, and then DoAfterValidation opens the card instead.
        /// </summary>
        private bool CheckReglement(ScratchingCard selectCard, ScratchingGame parentGame)
        {
            var gameName = $"{CST_GAME_NAME}{parentGame.IdRule}";

            var reglementKey = JeuxReglementViewModel.GetReglementStatusKey(gameName);

            // A null MSettings or a missing key both give null, which means the rules were not
            // accepted.
            Param reglementState = _settingsReglement.MSettings?.
                FirstOrDefault(c => c.Key == reglementKey);

            // With the rules feature off, the card opens even without an acceptance.
            if (reglementState == null && Core.Features.IsFeatureActive(Core.Features.Feature.ReglementJeux))
            {
                // IsPdf lowercases RuleFormat, so "PDF" and "pdf" both select the PDF mode.
                var viewModel = new JeuxReglementViewModel()
                {
                    Url = parentGame.RuleUrl,
                    GameName = gameName,
                    Version = parentGame.IdRule.ToString(),
                    IsOptional = true,
                    PreventPopBack = true,
                    IsPdf = parentGame.RuleFormat.ToLower().Contains("pdf"),
                    DoAfterValidation = () =>
                    {
                        // Settings are reloaded from the server so that the acceptance just saved
                        // is found on the next selection. This runs without waiting, so ShowCard
                        // does not depend on the reload.
                        LoadSettings(true).FireAndForget();
                        ShowCard(selectCard);
                    }
                };

                NavigationService.PushPopin(viewModel);
                return false;
            }

            return true;
        }

        private void ShowCard(ScratchingCard card)
        {
            // Checked again because ShowCard also runs from DoAfterValidation, after time spent in
            // the rules popin.
            if (!IsNetworkConnected)
            {
                MessageHelper.DisplayError(TextResources.Jeux_ListeGrattage_TitrePasConnexion,
                    TextResources.Jeux_ListeGrattage_PasConnexion);
                return;
            }

            GrattageViewModel vm = new GrattageViewModel
            {
                Card = card
            };

            NavigationService.PushPopin(vm);
        }

        private void ShowGameReglement(ScratchingGame selectedGame)
        {
            // Starts the async work without waiting, so the command returns at once.
            ShowGameReglementAsync(selectedGame).FireAndForget();
        }

        private async Task ShowGameReglementAsync(ScratchingGame selectedGame)
        {
            // In the NetworkAccess ordering only Internet lies above ConstrainedInternet, so full
            // internet access is required.
            if (Connectivity.NetworkAccess > NetworkAccess.ConstrainedInternet)
            {
                if (selectedGame != null)
                {
                    // PDF rules are downloaded and handed to an external viewer. Any other format
                    // opens in a web view modal with the encoded URL.
                    if (selectedGame.RuleFormat.ToLower().Contains("pdf"))
                    {
                        IsLoading = true;

                        try
                        {
                            string baseDir = await UrlHelper.DownloadFileAsync(selectedGame.RuleUrl,
                                TextResources.Jeux_Reglement_TitreFichier, true);

                            OpenFileHelper openFile = new OpenFileHelper();
                            openFile.OpenFileFromPath(baseDir, "application/pdf");
                        }
                        finally
                        {
                            // Resets the loading flag even when the download or the opening fails.
                            IsLoading = false;
                        }
                    }
                    else
                    {
                        await NavigationService.PushModal(new PopUpWebViewModel(
                            UrlHelper.UrlEncode(selectedGame.RuleUrl),
                            TextResources.Jeux_ReglementModal_TitreVue, statisticModuleKey: StatisticsInfo.Modules.None,
                            displayNavButton: true), true);
                    }
                }
            }
            else
            {
                MessageHelper.DisplayError(TextResources.Commun_PopUp_Desole,
                    TextResources.Commun_PasDeConnexion_Description);
            }
        }

        private void HideTutorial()
        {
            // Once this value is stored, PreLoad no longer stops at the tutorial. OnAppearing then
            // runs again with the key set.
            CacheService.Current.AddValueString(IsDoneTutoKey, true.ToString());
            IsOnBoardingVisible = false;
            OnAppearing();
        }
    }
}
