/*
 * Drives the play screen of one tombola game: a one-second timer counts down to the game's draw
 * time, fills a list of digit characters for display, refreshes the bulletin texts and enables the
 * reveal command once the time has passed. Revealing asks the server whether the draw has taken
 * place. If it has, it refreshes the cached game list and replaces the current tab view with the
 * result view. TombolaGame must be assigned before the first tick, one second after construction,
 * because every tick reads it. OnDisappearing and OnAppearing work as a pair, so a stopped
 * countdown starts again when the view comes back.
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
using Bill.Services;
using Bill.Services.Http;
using Bill.Services.Statistics;
using Bill.Tools;
using Bill.Tools.Framework;
using Bill.UI.Jeux.Tombola.Result;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;
using static Bill.Tools.Messages.Msg;

namespace Bill.UI.Jeux.Tombola.Game
{
    public class TombolaGamePlayViewModel : ViewModelExtended
    {
        /// <summary>
        /// Countdown digits as characters, two each for days, hours, minutes and seconds;
        /// InitializeTimer fills them.
        /// </summary>
        private List<char> _remainingTimeDisplay;
        private Prize _firstPrize;
        private bool _isGameEnded;
        private TombolaGame _tombolaGame;
        private string _actionButtonContent;
        private string _gameBulletinsInfo;
        private bool _hasTickectsToPlay;
        /// <summary>
        /// The timer sets this flag, and CanRevealGame returns it, so it decides whether
        /// RevealCommand can run.
        /// </summary>
        private bool _gameCanBeReveal;
        private bool _diplayDays;
        /// <summary>
        /// Set when the view disappears; tells OnAppearing to start a new countdown timer.
        /// </summary>
        private bool _animationStopped;

        public TombolaGame TombolaGame
        {
            get => _tombolaGame;
            set => Set(() => TombolaGame, ref _tombolaGame, value);
        }
        public List<char> RemainingTimeDisplay
        {
            get => _remainingTimeDisplay;
            set => Set(() => RemainingTimeDisplay, ref _remainingTimeDisplay, value);
        }
        public bool DisplayDays
        {
            get => _diplayDays;
            set => Set(() => DisplayDays, ref _diplayDays, value);
        }
        public Prize FirstPrize
        {
            get => _firstPrize;
            set => Set(() => FirstPrize, ref _firstPrize, value);
        }
        public string GameBulletinsInfo
        {
            get => _gameBulletinsInfo;
            set => Set(() => GameBulletinsInfo, ref _gameBulletinsInfo, value);
        }
        public string ActionButtonContent
        {
            get => _actionButtonContent;
            set => Set(() => ActionButtonContent, ref _actionButtonContent, value);
        }
        public bool IsGameEnded
        {
            get => _isGameEnded;
            set => Set(() => IsGameEnded, ref _isGameEnded, value);
        }

        public bool GameCanBeReveal
        {
            get => _gameCanBeReveal;
            set => Set(() => GameCanBeReveal, ref _gameCanBeReveal, value);
        }

        public CommandAsync RevealCommand { get; private set; }

        /// <summary>
        /// Starts the countdown at once, and its first tick comes one second later.
        /// </summary>
        public TombolaGamePlayViewModel() : base(StatisticsInfo.Modules.Tombola,NorlavexService.TrackView.None)
        {
            InitializeTimer();
            RevealCommand = new CommandAsync(RevealGame, CanRevealGame);
        }
        
        /// <summary>
        /// Has three outcomes: no response shows a no-connection status, a draw that has not
        /// happened shows the Tombola_Sablier_Tirage error, and a finished draw navigates to the
        /// result view with the id and reveal=True parameters.
        /// </summary>
        private async Task RevealGame()
        {
            var requestTombola = new TombolaRevealSignalPayload() {IdGame = TombolaGame.Id.ToString()};
            ThreadHelper.InvokeOnUIThread(() => IsLoading = true);
            var estTire = await DependencyService.Get<HttpService>().Post<GenericResponse<TombolaEstTirerResponse>>(
                ServiceDescriptor.TOMBOLA_EST_TIRE,
                requestTombola);
            // A null response counts as no connection, so loading is cleared and a warning status
            // is sent on the UI thread.
            if (estTire == null)
            {
                ThreadHelper.InvokeOnUIThread(() =>
                {
                    IsLoading = false;
                    Messenger.Default.Send(new DisplayStatusMessage(DisplayStatusMessage.GeneralMessage.NoConnexion,
                        DisplayStatusMessage.Severity.Warning));
                });
                return;
            }

            if (estTire.Data.EstTire)
            {
                // The cached home list is fetched again before navigating, and a null result stops
                // here with a no-connection error.
                var maisonUpdated =
                    await DependencyService.Get<CRCCacheService>().FetchAsync<TombolaListResponse>(
                        ServiceDescriptor.GET_TOMBOLAHOME, ViewModelCancellationToken, true);
                if (maisonUpdated == null)
                {
                    ThreadHelper.InvokeOnUIThread(() => IsLoading = false);
                    MessageHelper.DisplayError(TextResources.Commun_PopUp_Oups,
                        TextResources.Commun_PasDeConnexion_Description);
                    return;
                }

                ThreadHelper.InvokeOnUIThread(() => IsLoading = false);
                var viewModel = new TombolaShowResultViewModel();
                viewModel.AddParameter("id", TombolaGame.Id.ToString());
                viewModel.AddParameter("reveal", true.ToString());
                // The play view is popped first, so the result view takes its place in the tab
                // control instead of being stacked above it.
                NavigationService.PopViewFromTabControl();
                NavigationService.PushViewFromTabControl(viewModel);
            }
            else
            {
                MessageHelper.DisplayError(TextResources.Commun_PopUp_Oups, TextResources.Tombola_Sablier_Tirage);
                ThreadHelper.InvokeOnUIThread(() => IsLoading = false);
            }
        }

        private bool CanRevealGame()
        {
            return GameCanBeReveal;
        }

        public override void OnDisappearing(bool mustPersist = false)
        {
            base.OnDisappearing(mustPersist);
            _animationStopped = true;
        }

        public override void OnAppearing()
        {
            base.OnAppearing();
            // The constructor already started the first timer, so the first appearance starts none
            // and only a return after disappearing starts another.
            if (_animationStopped)
            {
                InitializeTimer();
            }
        }

        private void InitializeTimer()
        {
            // Device.StartTimer calls this every second for as long as it returns true.
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                RevealCommand.ChangeCanExecute();
                // Zero or negative once DateTirage is reached, which skips the counting branch.
                var result = TombolaGame.DateTirage - DateTime.Now;
                if (result.TotalSeconds > 0)
                {
                    // Example: 1 day 2 h 3 min 4 s left gives "01020304", eight characters, while
                    // 100 or more days give three day digits and a nine-character list.
                    string formatTime = $"{result.Days:D2}{result.Hours:D2}{result.Minutes:D2}{result.Seconds:D2}";
                    RemainingTimeDisplay = formatTime.ToList();
                    DisplayDays = result.Days > 0;
                    UpdateInformations(false);
                    GameCanBeReveal = false;
                    // Keeps ticking until the view model's cancellation token is cancelled.
                    return !ViewModelCancellationToken.IsCancellationRequested;
                }

                RemainingTimeDisplay = "00000000".ToList();
                DisplayDays = false;
                GameCanBeReveal = true;
                // Called a second time because the call at the top of this tick ran while
                // GameCanBeReveal was still false, and returning false ends the timer, so without
                // it the command would stay disabled.
                RevealCommand.ChangeCanExecute();
                UpdateInformations(true);
                return false;
            });
        }

        /// <summary>
        /// Example: with 5 bulletins, 2 of them played, playedBulletins counts the 3 unplayed ones,
        /// so the info text gets 5 - 3 = 2 and the button text gets 3; a null Bulletins list gives
        /// 0 and 0.
        /// </summary>
        private void UpdateInformations(bool gameEnded)
        {
            IsGameEnded = gameEnded;
            // FirstPrize becomes null when Prizes is empty.
            FirstPrize = TombolaGame.Prizes.FirstOrDefault();
            if (gameEnded)
            {
                ActionButtonContent = TextResources.Tombola_Jouer_ActionTirage;
                GameBulletinsInfo = string.Empty;
            }
            else
            {
                var bulletins =  TombolaGame.Bulletins ?? new List<TombolaBulletin>();
                int playedBulletins = bulletins.Count(bulletin => !bulletin.IsPlayed);
                GameBulletinsInfo = string.Format(TextResources.Tombola_Jouer_InfoBulletins, bulletins.Count - playedBulletins);
                ActionButtonContent = string.Format(TextResources.Tombola_Jouer_ActionJeuEnCours, playedBulletins);
            }
            
        }
    }
}
