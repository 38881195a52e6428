/*
 * Shows one waiting-queue ticket, chosen by the id navigation parameter, and keeps it current. A
 * cache load reads the stored files-and-ticket response and then starts a 30-second timer that
 * refetches from the server while the view model is not cancelled and the app is in the
 * foreground. Returning from background also fetches and restarts the timer. Each accepted load
 * keeps the whole response as a snapshot, and every load then reformats the shown ticket's
 * remaining-people text on the UI thread. Deleting asks for confirmation, posts a cancel request,
 * reloads the shared queue list and closes the modal.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Bill.Data;
using Bill.Extensions;
using Bill.Helpers;
using Bill.Models.FileAttente;
using Bill.Models.Services;
using Bill.Services;
using static Bill.Services.NorlavexService;
using Bill.Services.Http;
using Bill.Services.Statistics;
using Bill.Tools;
using Bill.Tools.Framework;
using Bill.ViewModels;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;
using TaskExtensions = Bill.Tools.Framework.TaskExtensions;

namespace Bill.UI.ListeAttente
{
    public class TicketFileAttenteDetailsViewModel : ViewModelCacheAware
    {
        #region Fields

        /// <summary>
        /// Key searched in Parameters for the ticket id; only the first match is used.
        /// </summary>
        internal const string IdParameterKey = "id";

        private string _pageTitle;
        private readonly TimeSpan RefreshPeriodTimespan = TimeSpan.FromSeconds(30);
        /// <summary>
        /// True while a timer chain is scheduled; the timer clears it when it stops itself.
        /// </summary>
        private bool _isActive;
        /// <summary>
        /// Last accepted response snapshot, compared against on server loads to skip unchanged
        /// data.
        /// </summary>
        private FilesAttenteViewModel.InMemoryData _inMemoryData;

        private TicketFileAttente _ticketFileAttente;

        #endregion

        #region Commands

        /// <summary>
        /// Each read of this property creates a new Command.
        /// </summary>
        public Command BackCommand => new Command(CloseModal);
        public Command DeleteTicketCommand => new Command(DeleteTicket);

        #endregion

        #region Properties

        public string PageTitle
        {
            get => _pageTitle;
            set => Set(() => PageTitle, ref _pageTitle, value);
        }

        public TicketFileAttente TicketFileAttente
        {
            get => _ticketFileAttente;
            set => Set(() => TicketFileAttente, ref _ticketFileAttente, value);
        }

        #endregion

        #region Constructor

        public TicketFileAttenteDetailsViewModel() : base(LoadingMode.LoadFromCacheOrServer, StatisticsInfo.Modules.FileAttente, TrackView.FileAttente)
        {
        }

        #endregion

        #region Methods

        public override void OnAppearing()
        {
            base.OnAppearing();

            // Auto refresh whenn the app back in foreground
            App.AppContext.BackFromBackground -= RefreshDataFromBackBackground;
            // Removing before adding keeps exactly one subscription even if OnAppearing runs
            // repeatedly.
            App.AppContext.BackFromBackground += RefreshDataFromBackBackground;
        }

        public override async Task<bool> LoadDataFromCache()
        {
            var result = await LoadData(false);
            // Runs whatever the result, so the timer starts even when the cache lacks the ticket.
            InitializeTimer();

            return result;
        }

        /// <summary>
        /// Server loads never start the timer; only cache loads and the return from background do.
        /// </summary>
        public override Task<bool> LoadDataFromServer() => LoadData(true);

        private async Task<bool> LoadData(bool getServerData)
        {
            var cacheService = DependencyService.Get<CRCCacheService>();
            try
            {
                var id = Parameters.FirstOrDefault(parameter => parameter.Key == IdParameterKey)?.Value;
                var inMemoryData = new FilesAttenteViewModel.InMemoryData();
                if (getServerData)
                {
                    var response = await cacheService.FetchAsync<FilesAndTicketResponse>(ServiceDescriptor.GET_FILES_AND_TICKET_ATTENTE, ViewModelCancellationToken, false);
                    inMemoryData.TicketsFilesAttente = response?.TicketsFilleAttente;
                    inMemoryData.FilesAttente = response?.FileAttente;
                    // Empty or unchanged server data returns false, leaving the snapshot and page
                    // as they were.
                    if (inMemoryData.IsEmpty || _inMemoryData.IsEqualWith(inMemoryData))
                        return false;
                }
                else
                {
                    var response = await cacheService.Get<FilesAndTicketResponse>(ServiceDescriptor.GET_FILES_AND_TICKET_ATTENTE, ViewModelCancellationToken, true);
                    inMemoryData.TicketsFilesAttente = response?.TicketsFilleAttente;
                    inMemoryData.FilesAttente = response?.FileAttente;

                    // The cache path requires the ticket before storing; the server path stores
                    // first and looks for the ticket afterwards.
                    if (inMemoryData.IsEmpty || inMemoryData.TicketsFilesAttente?.FirstOrDefault(ticket => ticket.Id == id) == null)
                        return false;
                }
                // Replaced before the ticket lookup, so server data lacking this ticket still
                // becomes the base for later comparisons.
                _inMemoryData = inMemoryData;

                var selectedTicket = _inMemoryData.TicketsFilesAttente.FirstOrDefault(t => t.Id == id);
                if (selectedTicket == null)
                    return false;

                // Example: a ticket named A12 gives the title "Ticket A12".
                PageTitle = $"Ticket {selectedTicket.Name}";

                TicketFileAttente = selectedTicket;

                return true;
            }
            finally
            {
                // The finally block runs on every exit, including rejected data and exceptions, so
                // the currently shown ticket is refreshed either way.
                ThreadHelper.InvokeOnUIThread(() =>
                {
                    if (TicketFileAttente == null)
                        return;

                    FilesAttenteViewModel.Current.UpdateItemRemainingTime(TicketFileAttente);
                    if (IsNetworkConnected)
                    {
                        // Example: 3 uses the plural text; 1, 0 or a negative count use the
                        // singular one.
                        if (TicketFileAttente.RemainingPeople > 1)
                        {
                            TicketFileAttente.RemainingPeopleFormated = string.Format(TextResources.File_Details_Personnes, TicketFileAttente.RemainingPeople);
                            return;
                        }
                        TicketFileAttente.RemainingPeopleFormated = string.Format(TextResources.File_Detail_Personne, TicketFileAttente.RemainingPeople);
                        return;
                    }
                    // Offline, a dash replaces the count in the plural text.
                    TicketFileAttente.RemainingPeopleFormated = string.Format(TextResources.File_Details_Personnes, "-");
                });
            }
        }

        private void InitializeTimer()
        {
            // Guard against a second timer chain while one is running.
            if (_isActive)
                return;

            _isActive = true;
            RunRefreshingTimer();
        }

        private void RunRefreshingTimer()
        {
            // Returning true repeats the callback after another 30 seconds; false stops it.
            Device.StartTimer(RefreshPeriodTimespan, () =>
            {
                // Stopping clears _isActive so a later cache load or foreground return can start a
                // new chain.
                if (ViewModelCancellationToken.IsCancellationRequested || !App.AppContext.IsInForeground)
                {
                    _isActive = false;
                    return false;
                }

                // Not awaited: the tick returns at once and the result is handled in the
                // continuation.
                LoadData(true).ContinueWith(task =>
                {
                    // True only when new data was stored and the ticket found, which means the
                    // server answered.
                    if (task.Result && IsNetworkConnected)
                    {
                        ThreadHelper.InvokeOnUIThread(() =>
                        {
                            NoConnectionNoData = false;
                        });
                    }
                });

                return !ViewModelCancellationToken.IsCancellationRequested;
            });
        }

        /// <summary>
        /// Handler for the BackFromBackground event when the app goes to the foreground
        /// </summary>
        private void RefreshDataFromBackBackground(object sender, EventArgs e)
        {
            // Fetches without waiting, then restarts the timer if it stopped while in background.
            LoadData(true).FireAndForget();
            InitializeTimer();
        }

        private void DeleteTicket(object obj)
        {
            MessageHelper.DisplayConfirmation(TextResources.File_Annulation_Titre, TextResources.File_Annulation_Description, async response =>
            {
                // Nothing is sent unless the user confirms.
                if (response)
                {
                    try
                    {
                        ThreadHelper.InvokeOnUIThread(() => IsLoading = true); 
                        var payload = new CancelFileTicketPayload
                        {
                            IdTicket = TicketFileAttente.Id
                        };

                        var cancelResponse = await DependencyService.Get<HttpService>().Post<GenericResponse>(ServiceDescriptor.ANNULER_FILE_ATTENTE_TICKET, payload);
                        if (cancelResponse == null || cancelResponse.HasError())
                        {
                            // On a missing or error response the modal stays open; the finally
                            // block still clears the loading flag.
                            return;
                        }

                        // Reloads the parent queue list without waiting so it reflects the
                        // cancellation.
                        FilesAttenteViewModel.Current.LoadDataFromServer().FireAndForget();
                        NavigationService.PopModal(false);
                    }
                    finally
                    {
                        ThreadHelper.InvokeOnUIThread(() => IsLoading = false);
                    }
                    
                }
            });
        }

        public override void OnDisappearing(bool mustPersist = false)
        {
            base.OnDisappearing(mustPersist);
            // Only the event is detached here; the timer stops itself on cancellation or when the
            // app leaves the foreground.
            App.AppContext.BackFromBackground -= RefreshDataFromBackBackground;
        }

        private void CloseModal()
        {
            NavigationService.PopModal(false);
        }

        #endregion
    }
}
