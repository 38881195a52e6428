/*
 * Hosts the tabs of one tombola game: on each appearance it looks the game up in the cached home
 * list by its id parameter, creates the challenges and play child view models once and gives both
 * the game. When the GoToPlay parameter equals "True", it raises GoToPlayEvent so the view can
 * switch tabs. Disappearing is passed on to both children.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Bill.Controls.Navigation;
using Bill.Data;
using Bill.Models.Jeux;
using Bill.Models.Services;
using Bill.Services;
using Bill.Services.Statistics;
using Bill.Tools;
using Bill.Tools.Framework;
using Xamarin.Forms;


namespace Bill.UI.Jeux.Tombola.Game
{
    public class TombolaGameTabsViewModel : ViewModelExtended
    {
        /// <summary>
        /// Parameter keys read in OnAppearingAsync; the value under GoToPlay is compared with
        /// true.ToString(), which is "True".
        /// </summary>
        internal const string TombolaGameIdKey = "id";
        internal const string GoToPlay = "GoToPlay";
        /// <summary>
        /// A public field, not an event; the tabs view subscribes to it in OnBindingContextChanged.
        /// </summary>
        public EventHandler GoToPlayEvent;
        private string _tabPlayTitle;
        private TombolaGameChallengesViewModel _challengesViewModel;
        private TombolaGamePlayViewModel _playViewModel;
        private TombolaGame _tombolaGame;

        public TombolaGameChallengesViewModel ChallengesViewModel
        {
            get => _challengesViewModel;
            set => Set(() => ChallengesViewModel, ref _challengesViewModel, value);
        }

        public TombolaGamePlayViewModel PlayViewModel
        {
            get => _playViewModel;
            set => Set(() => PlayViewModel, ref _playViewModel, value);
        }
        public string TabPlayTitle
        {
            get => _tabPlayTitle;
            set => Set(() => TabPlayTitle, ref _tabPlayTitle, value);
        }
        public TombolaGame TombolaGame
        {
            get => _tombolaGame;
            set => Set(() => TombolaGame, ref _tombolaGame, value);
        }

        public TombolaGameTabsViewModel() : base(StatisticsInfo.Modules.Tombola,NorlavexService.TrackView.None)
        {
        }

        public override async Task OnAppearingAsync()
        {
            var gameList = await DependencyService.Get<CRCCacheService>().Get<TombolaListResponse>(ServiceDescriptor.GET_TOMBOLAHOME, ViewModelCancellationToken, true);

            // A missing list, or an id that matches no game, ends the method with no child updated
            // and no tab switch.
            if (gameList == null)
                return;
            var tombolaId = Parameters.FirstOrDefault(parameter => parameter.Key == TombolaGameIdKey)?.Value;
            // Ids are compared as strings, so the parameter must equal Id.ToString() exactly.
            TombolaGame = gameList.Jeux.FirstOrDefault(tombolaGame => tombolaGame.Id.ToString() == tombolaId);
            if(TombolaGame == null)
                return;

            ThreadHelper.InvokeOnUIThread(() =>
           {   


                TabPlayTitle = TextResources.Tombola_Jouer_Titre;
                // Children are built once and reused on later appearances, and only their game is
                // replaced.
                if (ChallengesViewModel == null)
                {
                    ChallengesViewModel = new TombolaGameChallengesViewModel();
                }

                ChallengesViewModel.TombolaGame = TombolaGame;

                if (PlayViewModel == null)
                {
                    PlayViewModel = new TombolaGamePlayViewModel();
                }

                PlayViewModel.TombolaGame = TombolaGame;
                // Pairs with the OnDisappearing passed on below: a new token and the countdown again.
                PlayViewModel.OnAppearing();
            });

            if (Parameters.FirstOrDefault(parameter => parameter.Key == GoToPlay)?.Value == true.ToString())
            {
                GoToPlayEvent?.Invoke(this, EventArgs.Empty);
            }
        }

        public override void OnDisappearing(bool mustPersist = false)
        {
            base.OnDisappearing(mustPersist);
            // Children get mustPersist false whatever this view model received, which makes the
            // play child mark its countdown for a restart.
            PlayViewModel?.OnDisappearing(false);
            ChallengesViewModel?.OnDisappearing(false);
        }
    }
}
