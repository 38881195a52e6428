/*
 * Backs a tombola result screen. When the screen appears, it loads the cached tombola list and
 * picks the game whose Id matches the "id" navigation parameter. It assigns that game on the UI
 * thread, and the CurrentGame setter then builds the title, prize list, quantity, ticket and
 * challenge texts. If the "reveal" parameter parses as true, it posts a reveal signal and then
 * reloads the tombola list view model. PrizeIndex chooses which displayed prize the description
 * texts read, and the command shows the full description in an information message.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bill.Data;
using Bill.Extensions;
using Bill.Helpers;
using Bill.Models.Jeux;
using Bill.Models.Services;
using Bill.Services;
using static Bill.Services.NorlavexService;
using Bill.Services.Http;
using Bill.Services.Statistics;
using Bill.Tools.Framework;
using static Bill.Tools.Messages.Msg;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;

namespace Bill.UI.Jeux.Tombola.Result
{
    public class TombolaShowResultViewModel : ViewModelExtended
    {
        /// <summary>
        /// Keys looked up in Parameters by OnAppearingAsync: one selects the game, the other
        /// carries the reveal flag.
        /// </summary>
        internal const string TombolaGameIdKey = "id";
        internal const string TombolaGameRevealKey = "reveal";

        private TombolaGame _currentGame;
        private List<Prize> _prizesToDisplay;
        private string _challengesCountInformation;
        private string _billetsCountInformations;
        private int _challengesCount;
        /// <summary>
        /// Starts at 0, so the description texts read the first displayed prize until the index is
        /// changed.
        /// </summary>
        private int _prizeIndex;
        private string _title;
        private string _quantityTitle;
        private string _currentWinningNumberString;
        private string _currentWinningNumberDisplay;

        public TombolaGame CurrentGame 
        {
            get { return _currentGame; }
            set
            {
                // Set returns false when the new game equals the stored one, so the derived texts
                // are rebuilt only when the game actually changes.
                if (Set(() => CurrentGame, ref _currentGame, value))
                {
                    UpdateInformations();
                }
            }
        }

        public int PrizeIndex 
        {
            get { return _prizeIndex; }
            set 
            { 
                // Both description texts are computed from PrizeIndex and have no backing field,
                // so their change notifications must be raised here for bindings to re-read them.
                if (Set(() => PrizeIndex, ref _prizeIndex, value))
                {
                    RaisePropertyChanged("DescriptionText");
                    RaisePropertyChanged("ShortDescriptionText");
                }
            }
        }

        public string ShortDescriptionText
        {
            get
            {
                // PrizesToDisplay must already be filled by UpdateInformations, and PrizeIndex
                // must be within its range.
                if (PrizesToDisplay[PrizeIndex].IsMultipleWin)
                {
                    return TextResources.Tombola_Resultat_RecuperationLots;
                }
                
                return TextResources.Tombola_Resultat_RecuperationLot;
            }
        }
        

        public string DescriptionText 
        {
            get
            {
                if (CurrentGame == null)
                {
                    return string.Empty;
                }
                // A lost game gets a fixed two-line text joined with the platform newline,
                // whatever the prize is.
                if (!CurrentGame.HasWon)
                {
                    return TextResources.Tombola_Reveal_PerduDesciption1 
                        + System.Environment.NewLine 
                        + TextResources.Tombola_Reveal_PerduDesciption2;
                }

                // Only TypeRetrait 1 uses the texts formatted with MagasinName and the prize limit
                // date. Any other value falls through to the texts without arguments below.
                if (CurrentGame.HasWon && PrizesToDisplay[PrizeIndex].TypeRetrait == 1)
                {
                    if (PrizesToDisplay[PrizeIndex].IsMultipleWin)
                    {
                        return string.Format(TextResources.Tombola_Reveal_MultipleGagne, MagasinName, PrizesToDisplay[PrizeIndex].LimitDate.ToFormattedShortDate());
                    }
                    
                    return string.Format(TextResources.Tombola_Reveal_Gagne, MagasinName, PrizesToDisplay[PrizeIndex].LimitDate.ToFormattedShortDate());
                }

                if(!PrizesToDisplay[PrizeIndex].IsMultipleWin)
                {
                    return string.Format(TextResources.Tombola_Reveal_GagneBon);
                }

                return string.Format(TextResources.Tombola_Reveal_MultipleGagneBon);
            }
        }

        public string Title
        {
            get { return _title; }
            set { Set(() => Title, ref _title, value); }
        }

        public string QuantityTitle
        {
            get { return _quantityTitle; }
            set { Set(() => QuantityTitle, ref _quantityTitle, value); }
        }

        public List<Prize> PrizesToDisplay
        {
            get { return _prizesToDisplay; }
            set {Set(() => PrizesToDisplay, ref _prizesToDisplay, value); }
        }

        public int ChallengesCount { 
            get { return _challengesCount; }
            set { Set(() => ChallengesCount, ref _challengesCount, value); }
        }

        public string ChallengesCountInformation
        {
            get { return _challengesCountInformation; }
            set { Set(() => ChallengesCountInformation, ref _challengesCountInformation, value); }
        }

        public string BilletsCountInformations
        {
            get { return _billetsCountInformations;  }
            set { Set(() => BilletsCountInformations, ref _billetsCountInformations, value); }
        }

        public string CurrentWinningNumberString 
        {
            get { return _currentWinningNumberString; }
            set { Set(() => CurrentWinningNumberString, ref _currentWinningNumberString, value); }
        }

        public string CurrentWinningNumberDisplay
        {
            get { return _currentWinningNumberDisplay; }
            set { Set(() => CurrentWinningNumberDisplay, ref _currentWinningNumberDisplay, value); }
        }

        /// <summary>
        /// The getter builds a new Command on every read.
        /// </summary>
        public Command ShowDescriptionTextCommand
        {
            get
            {
                return new Command(ShowDescriptionText);
            }
        }

        public TombolaShowResultViewModel() : base(StatisticsInfo.Modules.Tombola, TrackView.None)
        {
            
        }
        public override async Task OnAppearingAsync()
        {
            // Being offline only sends a warning. Execution continues, so the cached list can
            // still be shown.
            if (!IsNetworkConnected)
            {
                ThreadHelper.InvokeOnUIThread(() =>
                {
                    Messenger.Default.Send(new DisplayStatusMessage(DisplayStatusMessage.GeneralMessage.NoConnexion, DisplayStatusMessage.Severity.Warning));
                });
            }

            var tombolaList = await DependencyService.Get<CRCCacheService>().Get<TombolaListResponse>(ServiceDescriptor.GET_TOMBOLAHOME,
                                                                                                                        ViewModelCancellationToken,
                                                                                                                        true);

            // With no list, the method returns before CurrentGame is set and before any reveal is
            // sent.
            if (tombolaList == null)
            {
                return;
            }

            // The id is compared as a string against each game's Id.ToString(). A missing
            // parameter yields null here.
            var tombolaId = Parameters.FirstOrDefault(parameter => parameter.Key == TombolaGameIdKey)?.Value;
            TombolaGame currentGame = tombolaList.Jeux.FirstOrDefault(tombolaGame => tombolaGame.Id.ToString() == tombolaId);

            ThreadHelper.InvokeOnUIThread(() =>
            {
                CurrentGame = currentGame;
            });
            
            // A missing or unparsable value leaves hasWon false, so no reveal is posted. For
            // example, "True" or "true" parse to true, but "1" fails.
            bool.TryParse(Parameters.FirstOrDefault(parameter => parameter.Key == TombolaGameRevealKey)?.Value, out var hasWon);

            if (hasWon)
            {
                var payload = new TombolaRevealSignalPayload
                {
                    IdGame = currentGame.Id.ToString()
                };
                
                // The reveal post is awaited before the reload, so the list is fetched again only
                // after the server has answered the reveal.
                await DependencyService.Get<HttpService>().Post<GenericResponse<string>>(ServiceDescriptor.TOMBOLA_GAME_REVEAL, payload);
                await TombolaListViewModel.Current.LoadDataFromServer();
            }
        }

        private void UpdateInformations()
        {
            if (CurrentGame.HasWon)
            {
                // On a win, only the prizes marked HadWon are shown. Their Quantity values are
                // summed: prizes with quantities 1 and 2 give 3 and use the multiple text with 3,
                // while a total of exactly 1 uses the simple text.
                PrizesToDisplay = CurrentGame.Prizes.Where(prize => prize.HadWon).ToList();
                var quantity = CurrentGame.Prizes.Where(prize => prize.HadWon).Sum(prize => prize.Quantity);

                if (quantity == 1)
                {
                    QuantityTitle = TextResources.Tombola_Resultat_QuantiteGagnerSimple;
                }
                else
                {
                    QuantityTitle = string.Format(TextResources.Tombola_Resultat_QuantiteGagnerMultiple, quantity);
                }
            }
            else
            {
                // On a loss, the list holds just the first prize (or its default when Prizes is
                // empty), so index 0 still has an entry to read. QuantityTitle is not touched on
                // this path and keeps its previous value.
                PrizesToDisplay = new List<Prize>
                {
                    CurrentGame.Prizes.FirstOrDefault()
                };
            }

            Title = string.Format(TextResources.Tombola_Historique_Titre, CurrentGame.Name);

            // A null Bulletins list counts as zero, and only played tickets are counted.
            var ticketCount = (CurrentGame.Bulletins ?? new List<TombolaBulletin>())
                                                        .Count(ticket => ticket.IsPlayed);

            // Only counts above 1 use the plural text, so 0 and 1 both use the singular format.
            if (ticketCount > 1)
            {
                BilletsCountInformations = string.Format(TextResources.Tombola_Historique_NombreBulletinsJoues, ticketCount);
            }
            else
            {
                BilletsCountInformations = string.Format(TextResources.Tombola_Historique_NombreBulletinsJoueSingulier, ticketCount);
            }

            // Adds up CompteurRealises over all challenges, so counters of 2 and 3 give 5. That
            // total also fills the challenge information text.
            ChallengesCount = CurrentGame.Challenges.Sum(challenge => challenge.CompteurRealises);
            ChallengesCountInformation = string.Format(TextResources.Tombola_Historique_NombreDefis, ChallengesCount);
        }

        /// <summary>
        /// Shows the current DescriptionText with an empty title, so it follows whichever
        /// PrizeIndex is selected when the command runs.
        /// </summary>
        private void ShowDescriptionText()
        {
            MessageHelper.DisplayInformation(string.Empty, DescriptionText);
        }
    }
}
