/*
 * Shows the tombola games as a list, first from the cache and then from the server. The games are
 * sorted, and header, footer and pending-count texts are derived from how many games are still
 * running. Tapping a game first checks, against settings fetched through the cache service,
 * whether its rules were already accepted. If they were not, a rules popin is shown and its
 * validation leads on to the game. GotoGame picks a play, reveal or result screen from the game's
 * status. A cloned snapshot taken on the cache load lets the server load skip the refresh when
 * nothing changed.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Bill.Core;
using Bill.Data;
using Bill.Extensions;
using Bill.Helpers;
using Bill.Models.Jeux;
using Bill.Models.Services;
using Bill.Models.Settings;
using Bill.Services;
using Bill.Services.Http;
using Bill.Services.Statistics;
using Bill.Tools.Framework;
using static Bill.Tools.Messages.Msg;
using Bill.Tools.UI;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Essentials;
using Xamarin.Forms;
using Bill.Tools.Messages;
using Bill.UI.Divers;
using Bill.UI.Jeux.Tombola.Game;
using Bill.UI.Jeux.Tombola.Result;
using Bill.UI.Jeux.Tombola.TombolaList;
using Bill.ViewModels;

namespace Bill.UI.Jeux.Tombola
{
    /// <summary>
    /// The constructor selects LoadFromCacheThenServer, and the LoadDataFromCache and
    /// LoadDataFromServer overrides both route to LoadAsync.
    /// </summary>
    public class TombolaListViewModel : ViewModelCacheAware
    {
        internal const string RootLink = "jeux/tombola";
        /// <summary>
        /// Prefixed to a game's IdRule to name its rules, so IdRule 12 gives "JeuTombola12". That
        /// name is used for the acceptance key and as the popin's GameName.
        /// </summary>
        internal const string TombolaKey = "JeuTombola";
        #region PRIVATE VARIABLES / CONSTANTS
        /// <summary>
        /// LoadAsync fills this same instance with Clear and Add rather than replacing it.
        /// </summary>
        private          ObservableCollection<TombolaGame> _gameList          = new ObservableCollection<TombolaGame>();
        /// <summary>
        /// Set only by the cache path of LoadAsync. The server path compares against it to decide
        /// whether anything changed.
        /// </summary>
        private          TombolaListResponse               _oldGamesList;
        /// <summary>
        /// Holds the stored rule acceptances in MSettings. It stays null until LoadSettings
        /// succeeds, and CheckReglement retries the load while it is null.
        /// </summary>
        private          Bill.Models.Settings.Settings     _settingsReglement;
        private          string                            _pendingGamesCountInfo;
        #endregion

        #region COMMANDS

        /// <summary>
        /// These properties are expression-bodied, so each read builds a new command instance.
        /// </summary>
        public Command<TombolaGame> GotoMentionsCommand => new Command<TombolaGame>(GotoMentions);
        public CommandAsync OpenActionsMenuCommand => new CommandAsync(OpenActionsMenuClicked);
        /// <summary>
        /// Points to whichever instance last ran OnAppearing. Nothing in this class clears it.
        /// </summary>
        internal static TombolaListViewModel Current { get; private set; }

        public Command<TombolaGame> GotoGameCommand => new Command<TombolaGame>(tombola =>
                                                                                {
                                                                                    // The command returns at once, and the rules check
                                                                                    // and navigation run in the background.
                                                                                    CheckReglement(tombola).FireAndForget();
                                                                                });
        #endregion

        #region PROPERTIES
        public ObservableCollection<TombolaGame> GameList
        {
            get => _gameList;
            set => Set(() => GameList, ref _gameList, value);
        }

        public string PendingGamesCountInfo
        {
            get => _pendingGamesCountInfo;
            set
            {
                Set(() => PendingGamesCountInfo, ref _pendingGamesCountInfo, value);
                // HasPendingGames is computed from this text, so bindings on it must be told too.
                RaisePropertyChanged(nameof(HasPendingGames));
            }
        }

        public bool CanGoBack => NavigationService.CanGoBack;

        public bool HasReglement
        {
            get
            {
                // True when at least one game has a nonzero rule id, the same filter
                // OpenActionsMenuClicked uses for its choices.
                return _gameList != null && _gameList.Any(x => x.IdRule != 0);
            }
        }

        public bool HasPendingGames => !string.IsNullOrWhiteSpace(PendingGamesCountInfo);
     
        public string HeaderTitle
        {
            get
            {
                if (GameList == null)
                {
                    return string.Empty;
                }
                // A game counts as running when its status is EnCoursAvecBulletin or
                // EnCoursSansBulletin. With no running game the header shows
                // Tombola_Actuellement_Header, otherwise Jeux_Tombola_EnCours.
                return GameList.Count(game => game.Status == TombolaGame.TombolaState.EnCoursAvecBulletin ||
                                              game.Status == TombolaGame.TombolaState.EnCoursSansBulletin) == 0 ? TextResources.Tombola_Actuellement_Header : TextResources.Jeux_Tombola_EnCours;
            }
        }
        public string FooterHeader
        {
            get
            {
                if (GameList == null)
                {
                    return string.Empty;
                }

                // Mirrors HeaderTitle: the in-progress text appears here only when no game is
                // running, and the footer is empty otherwise.
                return GameList.Count(game => game.Status == TombolaGame.TombolaState.EnCoursAvecBulletin ||
                                              game.Status == TombolaGame.TombolaState.EnCoursSansBulletin) == 0 ? TextResources.Jeux_Tombola_EnCours : string.Empty;
            }
        }
        #endregion
        #region CONSTRUCTOR


        public TombolaListViewModel() : base(LoadingMode.LoadFromCacheThenServer, StatisticsInfo.Modules.None, NorlavexService.TrackView.None)
        {

        }

        #endregion

        #region PRIVATE METHODS

        #region ACTIONS

        /// <summary>
        /// Checks connectivity and settings first, then either opens the game directly or asks for
        /// the rules to be accepted.
        /// </summary>
        private async Task CheckReglement(TombolaGame tombola)
        {
            // Settings are fetched only while online and not yet loaded, with the loading
            // indicator set on the UI thread around the call.
            if (IsNetworkConnected && _settingsReglement == null)
            {
                ThreadHelper.InvokeOnUIThread(() => IsLoading = true, false);
                await LoadSettings();
                ThreadHelper.InvokeOnUIThread(() => IsLoading = false, false);
            }

            // Being offline blocks navigation even when settings are already held, and it shows
            // both a status message and an error popup.
            if (_settingsReglement == null || !IsNetworkConnected)
            {
                Messenger.Default.Send(new DisplayStatusMessage(DisplayStatusMessage.GeneralMessage.NoConnexion, DisplayStatusMessage.Severity.Warning));
                MessageHelper.DisplayError(TextResources.Commun_PopUp_Oups, TextResources.Commun_PasDeConnexion_Description);
                return;
            }

            var reglementGameKey = $"{TombolaKey}{tombola.IdRule}";
            var key = JeuxReglementViewModel.GetReglementStatusKey(reglementGameKey);
            // A null status means no acceptance is stored for this rule id. That also happens when
            // MSettings itself is null.
            var status = _settingsReglement.MSettings?.FirstOrDefault(c => c.Key == key);

            // When the feature is off or an acceptance is found, the game opens directly. A game
            // with IdRule 0 has no rules to accept.
            if (status == null && Features.IsFeatureActive(Features.Feature.ReglementJeux))
            {
                if (tombola.IdRule == 0)
                {
                    GotoGame(tombola);
                }
                else
                {

                    // The popin is marked optional, blocks back navigation, and uses the rule id
                    // as its version. It treats the rules as PDF when RuleFormat contains "pdf" in
                    // any case.
                    var reglementViewModel = new JeuxReglementViewModel
                    {
                        Url = tombola.RuleUrl,
                        GameName = reglementGameKey,
                        Version = tombola.IdRule.ToString(),
                        IsOptional = true,
                        PreventPopBack = true,
                        IsPdf = tombola.RuleFormat.ToLower().Contains("pdf"),
                        DoAfterValidation = () =>
                                            {
                                                // Settings are reloaded from the server in the
                                                // background so the acceptance just given is found
                                                // on the next tap. Navigation does not wait for it.
                                                LoadSettings(true).FireAndForget();
                                                GotoGame(tombola);
                                            }
                    };

                    NavigationService.PushPopin(reglementViewModel);
                }
            }
            else
            {
                GotoGame(tombola);
            }
        }

        private void GotoGame(TombolaGame tombolaGame)
        {
            // Statuses not listed below leave this method without navigating.
            switch (tombolaGame.Status)
            {
                case TombolaGame.TombolaState.EnCoursAvecBulletin:
                    var playTombolaVm = new TombolaPlayBulletinsModalViewModel();
                    playTombolaVm.AddParameter("id", tombolaGame.Id.ToString());
                    NavigationService.PushModal(playTombolaVm).FireAndForget();
                    break;
                case TombolaGame.TombolaState.EnCoursSansBulletin:
                    var playTombolaVms = new TombolaGameTabsViewModel();
                    playTombolaVms.AddParameter("id", tombolaGame.Id.ToString());
                    playTombolaVms.AddParameter("GoToPlay", (tombolaGame.Status == TombolaGame.TombolaState.FiniResultatNonDecouvert).ToString());
                    NavigationService.PushViewFromTabControl(playTombolaVms);
                    break;
                case TombolaGame.TombolaState.FiniResultatNonDecouvert:
                    var signalPayLoad = new TombolaRevealSignalPayload
                    {
                        IdGame = tombolaGame.Id.ToString()
                    };

                    // The flag is set on the calling thread, but it is reset on the UI thread
                    // because the continuation runs separately.
                    IsLoading = true;
                    DependencyService.Get<HttpService>().Post<GenericResponse<TombolaEstTirerResponse>>(ServiceDescriptor.TOMBOLA_EST_TIRE, signalPayLoad).ContinueWith(task =>
                    {
                        ThreadHelper.InvokeOnUIThread(() => IsLoading = false, false);

                        // IsFaulted is tested first so that task.Result is not read on a faulted
                        // task, where it would throw. A missing Data is treated like a connection
                        // failure.
                        if (task.IsFaulted || task.Result?.Data == null)
                        {
                            ThreadHelper.InvokeOnUIThread(() =>
                            {
                                Messenger.Default.Send(new DisplayStatusMessage(DisplayStatusMessage.GeneralMessage.NoConnexion, DisplayStatusMessage.Severity.Warning));
                            }, false);
                            return;
                        }
                        // Once the server reports the draw has happened, the result view opens
                        // with reveal set to "True". Before that, the Tombola_Sablier_Tirage error
                        // is shown.
                        if (task.Result.Data.EstTire)
                        {
                            var resultTombolaVm = new TombolaShowResultViewModel();
                            resultTombolaVm.AddParameter("id", tombolaGame.Id.ToString());
                            resultTombolaVm.AddParameter("reveal", true.ToString());
                            NavigationService.PushViewFromTabControl(resultTombolaVm);
                        }
                        else
                        {
                            MessageHelper.DisplayError(TextResources.Commun_PopUp_Oups, TextResources.Tombola_Sablier_Tirage);
                        }
                    });
                    break;
                // These three finished states share one result view, opened without the reveal
                // parameter.
                case TombolaGame.TombolaState.FiniGagnantAttenteRecuperationLot:
                case TombolaGame.TombolaState.FiniResultatDecouvert:
                case TombolaGame.TombolaState.FiniNonJouer:
                    var resultTombolaVms = new TombolaShowResultViewModel();
                    resultTombolaVms.AddParameter("id", tombolaGame.Id.ToString());
                    NavigationService.PushViewFromTabControl(resultTombolaVms);
                    break;
            }
        }

        private void GotoMentions(TombolaGame tombolaGame)
        {
            // Opens a modal built from the game's rules URL and format, with the game's prize list
            // attached.
            NavigationService.PushModal(new PrizesDetailsModalViewModel(tombolaGame.RuleUrl, tombolaGame.RuleFormat)
                                        {
                                            Prizes = tombolaGame.Prizes
                                        }).FireAndForget();
        }

        #endregion
        public override void OnAppearing()
        {
            base.OnAppearing();
            // CanGoBack reads NavigationService on every access, so it is re-raised each time the
            // view reappears.
            RaisePropertyChanged(nameof(CanGoBack));
            Current = this;
        }


        public override Task<bool> LoadDataFromCache()
        {
            return LoadAsync();
        }

        public override Task<bool> LoadDataFromServer()
        {
            return LoadAsync(true);
        }

        /// <summary>
        /// forceUpdate is passed to GetOrFetchAsync. The rules popin's validation passes true so
        /// that a fresh acceptance is picked up.
        /// </summary>
        private async Task LoadSettings(bool forceUpdate = false)
        {
            _settingsReglement = await DependencyService.Get<CRCCacheService>().GetOrFetchAsync<Bill.Models.Settings.Settings>(ServiceDescriptor.GET_SETTINGS, ViewModelCancellationToken, forceUpdate);
        }

        /// <summary>
        /// Returns false when there is nothing to show or nothing changed, and otherwise whether
        /// the list holds any game.
        /// </summary>
        public async Task<bool> LoadAsync(bool getServerData = false)
        {

            var cacheService = DependencyService.Get<CRCCacheService>();

            // Settings are loaded without forcing on every list load, so CheckReglement usually
            // finds them ready.
            await LoadSettings();
            TombolaListResponse games;
            if (!getServerData)
            {
                //On recupere les donnees du cache et on ne rafraichie pas
                games = await cacheService.Get<TombolaListResponse>(ServiceDescriptor.GET_TOMBOLAHOME, ViewModelCancellationToken);

                if (games == null)
                {
                    return false;
                }

                // The snapshot is a clone, so the later server comparison is made against the
                // cache data as first read.
                _oldGamesList = games.Clone();

            }
            else
            {
                games = await cacheService.FetchAsync<TombolaListResponse>(ServiceDescriptor.GET_TOMBOLAHOME, ViewModelCancellationToken);


                // && binds tighter than ||. The load stops when the fetch returned null, or when a
                // snapshot exists and equals the new data. Without a snapshot, server data is
                // always applied.
                if (games == null || _oldGamesList != null && _oldGamesList.IsEqualWith(games))
                {
                    return false;
                }
            }

            // This is the only place here that touches NoConnectionNoData, and it only ever sets
            // it to true.
            if (!IsNetworkConnected && _oldGamesList == null)
            {
                NoConnectionNoData = true;
            }

            // Games are sorted by status in enum order, then newest DateTirage first, then by
            // name. Two games with the same status drawn on different days list the later draw
            // first.
            var data = games.Jeux.OrderBy(jeu => jeu.Status)
                            .ThenByDescending(jeu => jeu.DateTirage)
                            .ThenBy(jeu => jeu.Name)
                            .ToList();
                            
            // The bound collection and the pending text are changed inside a UI-thread dispatch.
            ThreadHelper.InvokeOnUIThread(() =>
                                          {
                                              GameList.Clear();
                                              foreach (var tombolaGame in data)
                                              {
                                                  GameList.Add(tombolaGame);
                                              }

                                              var count = GameList.Count(game => game.Status == TombolaGame.TombolaState.EnCoursAvecBulletin ||
                                                                                 game.Status == TombolaGame.TombolaState.EnCoursSansBulletin);

                                              // The running count picks the text: 1 gives the
                                              // singular text, 3 gives
                                              // Tombola_JeuxListe_JeuxCourant formatted with 3,
                                              // and 0 gives Tombola_PasdeJeux_Header.
                                              if (count == 1)
                                              {
                                                  PendingGamesCountInfo = TextResources.Tombola_JeuxListe_UnJeuCourant;
                                              }
                                              else if (count > 1)
                                              {
                                                  PendingGamesCountInfo = string.Format(TextResources.Tombola_JeuxListe_JeuxCourant, count);
                                              }
                                              else if (count == 0)
                                              {
                                                  PendingGamesCountInfo = TextResources.Tombola_PasdeJeux_Header;
                                              }
                                          }, false);
                                          
              // These properties are computed from the list, so bindings re-read them after the
              // dispatch is issued.
              RaisePropertyChanged(nameof(HasReglement));
              RaisePropertyChanged(nameof(HeaderTitle));
              RaisePropertyChanged(nameof(FooterHeader));
          
              return GameList.Any();

        }

        private async Task OpenActionsMenuClicked()
        {
            // Needs a NetworkAccess value above ConstrainedInternet, otherwise the error at the
            // end is shown.
            if (Connectivity.NetworkAccess > NetworkAccess.ConstrainedInternet)
            {
                // Only games with a rule are offered, each labelled by its 1-based position in the
                // full list. With a rule only on the third game "Loto", the single choice is "3 -
                // Loto".
                var items = _gameList.Where(x => x.IdRule != 0).Select(card => $"{_gameList.IndexOf(card) + 1} - {card.Name}").ToArray();

                var actionResponse = await ContextActionsHelper.RequestChoice(TextResources.Jeux_Reglement_TitreChoixListe, items);

                // The choice is matched back by rebuilding the same label for each game. A
                // cancelled or unmatched choice gives null, and the method returns.
                var card = _gameList.FirstOrDefault(x => $"{_gameList.IndexOf(x) + 1} - {x.Name}" == actionResponse.Choice);
                
                if (card == null) return;
                {
                    // PDF rules are downloaded and opened as application/pdf. Any other format
                    // opens the URL-encoded address in a web view modal.
                    if (card.RuleFormat.ToLower().Contains("pdf"))
                    {
                        var path = await UrlHelper.DownloadFileAsync(card.RuleUrl, TextResources.Jeux_Reglement_TitreFichier, true);
                        var fileOpenerService = new OpenFileHelper();
                        fileOpenerService.OpenFileFromPath(path, "application/pdf");
                    }
                    else
                    {
                        await NavigationService.PushModal(new PopUpWebViewModel(UrlHelper.UrlEncode(card.RuleUrl),
                                                                                    TextResources.Jeux_ReglementModal_TitreVue, StatisticsInfo.Modules.None, true));
                    }
                }
            }
            else
            {
                MessageHelper.DisplayError(TextResources.Commun_PopUp_Desole, TextResources.Commun_PasDeConnexion_Description);
            }
        }
        #endregion
    }
}
