/*
 * Backs a modal where the user plays the bulletins of one tombola game, either one at a time or
 * all together. OnAppearingAsync reads the tombola list from the cache service, picks the game
 * whose Id matches the "id" navigation parameter, and fills CurrentGame and PlayText. Both play
 * paths post bulletin ids to the same play endpoint, hold IsLoading during the request and report
 * success through an event. On success they mark bulletins played and reload the list held by
 * TombolaListViewModel.Current. CanPlay reads IsLoading, so it is raised again by hand after each
 * IsLoading change.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Bill.Models.Jeux;
using Bill.Models.Services;
using Bill.Services;
using Bill.Services.Http;
using Bill.Services.Statistics;
using Bill.Tools.Framework;
using static Bill.Tools.Messages.Msg;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;
using Bill.Data;
using static Bill.Services.NorlavexService;
using System.Collections.Generic;

namespace Bill.UI.Jeux.Tombola.Game
{
    public class TombolaPlayBulletinsModalViewModel : ViewModelExtended
	{
        #region Data


        /// <summary>
        /// Key of the navigation parameter that carries the game Id, matched as a string against
        /// each game's Id.ToString().
        /// </summary>
        internal const string TombolaGameIdKey = "id";

		#region DataField

		bool _isDragging;
		Models.Jeux.TombolaGame _currentGame;
		string _playText;

		#endregion

		#region DataProperty

		public bool IsDragging {
			get => _isDragging;
			set => Set(() => IsDragging, ref _isDragging, value);
		}

		public Models.Jeux.TombolaGame CurrentGame {
			get => _currentGame;
			set {
				// Set returns true only when the value changed, so the dependent properties are
				// announced only then.
				if (Set(() => CurrentGame, ref _currentGame, value)) {
                    RaisePropertyChanged(nameof(TombolaName));
					RaisePropertyChanged(nameof(CanPlay));
					RaisePropertyChanged(nameof(HasBrandIcons));
				}
			}
		}

		public string PlayText {
			get => _playText;
			set => Set(() => PlayText, ref _playText, value);
		}

        /// <summary>
        /// False when there is no game or no icon list; true only if at least one entry is not
        /// blank.
        /// </summary>
        public bool HasBrandIcons => CurrentGame?.BrandIconList != null && CurrentGame.BrandIconList.Any((brandIcon) => !string.IsNullOrWhiteSpace(brandIcon));

		#endregion
		#endregion
        #region Accessor

        /// <summary>
        /// Gate before playing one bulletin: offline it shows a warning and returns false;
        /// otherwise it is true only while the bulletin's Id is still among the unplayed ones.
        /// </summary>
        internal bool VerifyContext(TombolaBulletin bulletinModel)
        {
            if(!IsNetworkConnected)
            {
                Messenger.Default.Send(new DisplayStatusMessage(TextResources.Commun_Bandeau_PasInternet, DisplayStatusMessage.Severity.Warning));
                return false;
            }

            return CurrentGame.UnplayedBulletins.FirstOrDefault((bulletin) => bulletin.Id == bulletinModel.Id) != null;
        }

        /// <summary>
        /// Also false while a request is running, since IsLoading is part of the test.
        /// </summary>
        public bool CanPlay => CurrentGame != null && CurrentGame.UnplayedBulletins.Any() && !IsLoading;

        public string TombolaName => CurrentGame?.Name ?? string.Empty;

        #endregion
        #region Action

        internal async Task CallPlayBulletin(TombolaBulletin bulletinModel)
		{
			ThreadHelper.InvokeOnUIThread(() => IsLoading = true);
            RaisePropertyChanged(nameof(CanPlay));
            // Null when no unplayed bulletin has this Id, the same case in which VerifyContext
            // returns false.
            TombolaBulletin bulletinToPlay = CurrentGame.UnplayedBulletins.FirstOrDefault((bulletin) => bulletin.Id == bulletinModel.Id);
            TombolaPlayPayload payload = new TombolaPlayPayload
            {
                BulletinsToPlay = new List<string>()
                {
                    bulletinToPlay.Id.ToString()
                }
            };

            var result = await DependencyService.Get<HttpService>().Post<GenericResponse<string>>(ServiceDescriptor.TOMBOLA_PLAY_BULLETIN, payload, null, false, true);
            // The event gets false both when no result came back and when the server reported
            // failure.
            OnSinglePlayServerResponse?.Invoke(this, result != null && result.IsSuccessfull());
            ThreadHelper.InvokeOnUIThread(() => IsLoading = false);
            RaisePropertyChanged(nameof(CanPlay));

            if (result != null && result.IsSuccessfull())
            {
                bulletinToPlay.IsPlayed = true;
                await TombolaListViewModel.Current.LoadDataFromServer();
                // With 3 bulletins left, the multiple-bulletin text is formatted with 3; with 1 or
                // 0 left, the single-bulletin text is used. These counts are read after the
                // reload.
                if (CurrentGame.UnplayedBulletins.Count > 1)
                {
                    PlayText = string.Format(TextResources.Tombola_JouerTicket_MultipleBulletin, CurrentGame.UnplayedBulletins.Count);
                }
                else
                {
                    PlayText = TextResources.Tombola_JouerTicket_SimpleBulletin;
                }

                // The modal closes once no unplayed bulletin remains.
                if (!CurrentGame.UnplayedBulletins.Any())
                {
                    NavigationService.PopModal(false, true);
                }
            }
        }

		public event EventHandler<bool> OnSinglePlayServerResponse;
		#endregion

		#region Command

		public Command PlayAllCommand => new Command(PlayAll);

		/// <summary>
		/// Checks connectivity before starting; the request runs detached, so the command returns
		/// at once.
		/// </summary>
		void PlayAll()
        {
			if (!IsNetworkConnected)
			{
				Messenger.Default.Send(new DisplayStatusMessage(TextResources.Commun_Bandeau_PasInternet, DisplayStatusMessage.Severity.Warning));
				return;
			}

			CallPlayAllBulletins().FireAndForget();
		}

		public event EventHandler<bool> OnPlayAllServerResponse;
		#endregion
		#region Construtor

		public TombolaPlayBulletinsModalViewModel() : base (StatisticsInfo.Modules.Tombola, TrackView.None)
		{

        }

		#endregion

		public override async Task OnAppearingAsync()
        {          
            // The warning does not stop the load: the cache lookup below still runs and may use
            // the last in-memory data.
            if (!IsNetworkConnected)
            {
                ThreadHelper.InvokeOnUIThread(() => Messenger.Default.Send(new DisplayStatusMessage(DisplayStatusMessage.GeneralMessage.NoConnexion, DisplayStatusMessage.Severity.Warning)));
            }

            var crcCacheService = DependencyService.Get<CRCCacheService>();

            var response = await crcCacheService.Get<TombolaListResponse>(
                ServiceDescriptor.GET_TOMBOLAHOME,
                ViewModelCancellationToken,
                useLastInMemoryData: true);

            if (response == null)
            {
                return;
            }

            // If the parameter is absent, tombolaId is null and matches no game, so the method
            // returns with CurrentGame unchanged.
            var tombolaId = Parameters.FirstOrDefault((parameter) => parameter.Key == TombolaGameIdKey)?.Value;
            Models.Jeux.TombolaGame currentGame = response.Jeux.FirstOrDefault((tombolaGame) => tombolaGame.Id.ToString() == tombolaId);

            if (currentGame == null)
            {
                return;
            }

            if (currentGame.UnplayedBulletins.Count > 1)
            {
                PlayText = string.Format(TextResources.Tombola_JouerTicket_MultipleBulletin, currentGame.UnplayedBulletins.Count);
            }
            else
            {
                PlayText = TextResources.Tombola_JouerTicket_SimpleBulletin;
            }

            // Assigned on the UI thread because the setter raises bindings for TombolaName,
            // CanPlay and HasBrandIcons.
            ThreadHelper.InvokeOnUIThread(() => CurrentGame = currentGame);
		}

		async Task CallPlayAllBulletins()
        {
			ThreadHelper.InvokeOnUIThread(() => IsLoading = true);
            RaisePropertyChanged(nameof(CanPlay));

            TombolaPlayPayload payload = new TombolaPlayPayload
            {
                BulletinsToPlay = CurrentGame.UnplayedBulletins.Select((bulletin) => bulletin.Id.ToString()).ToList()
            };

			var result = await DependencyService.Get<HttpService>().Post<GenericResponse<string>>(ServiceDescriptor.TOMBOLA_PLAY_BULLETIN, payload, null, false, false);
            OnPlayAllServerResponse?.Invoke(this, result != null && result.IsSuccessfull());
            ThreadHelper.InvokeOnUIThread(() => IsLoading = false);
            RaisePropertyChanged(nameof(CanPlay));

            if (result != null && result.IsSuccessfull())
            {
                // Marks each bulletin that is not yet played as played. ToList is needed to call
                // List.ForEach.
                CurrentGame.Bulletins.Where((bulletin) => !bulletin.IsPlayed).ToList().ForEach((bulletin) => bulletin.IsPlayed = true);
                RaisePropertyChanged(nameof(CanPlay));
                await TombolaListViewModel.Current.LoadDataFromServer();
			}
        }
	}
}
