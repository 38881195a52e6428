/*
 * Shows the user's waiting-queue tickets and the bookable queues, grouped into sections, and keeps
 * them current. Data comes first from cache, then from the server; each server load is compared
 * with the last applied snapshot, and the groups are rebuilt only when it differs. After a server
 * load, a 30-second timer keeps polling while the app is in the foreground, and a return from
 * background reloads at once and restarts the timer. A server flag asking for an evaluation opens
 * the rating popup once, and reserving a queue posts a request, then reloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bill.Controls.Navigation;
using Bill.Core;
using Bill.Data;
using Bill.Extensions;
using Bill.Helpers;
using Bill.Models.FileAttente;
using Bill.Services;
using Bill.Services.Statistics;
using Bill.Tools.Framework;
using Bill.UI.ListeAttente.Items;
using Bill.ViewModels;
using Xamarin.Forms;

namespace Bill.UI.ListeAttente
{
    public class FilesAttenteViewModel : ViewModelCacheAware
    {
        internal const string RootLink = "filesAttente";
        /// <summary>
        /// Points to the most recently constructed instance, since every constructor call
        /// overwrites it.
        /// </summary>
        internal static FilesAttenteViewModel Current { get; private set; }
        
        public class InMemoryData
        {
            public List<TicketFileAttente> TicketsFilesAttente { get; internal set; }
            public List<RayonFileAttente> FilesAttente { get; internal set; }

            /// <summary>
            /// Only both lists being null counts as empty; two empty lists still count as data and
            /// go on to be grouped.
            /// </summary>
            public bool IsEmpty => this.TicketsFilesAttente == null && this.FilesAttente == null;
        }

        /// <summary>
        /// Last applied snapshot, used by server loads to skip a rebuild when nothing changed.
        /// </summary>
        private InMemoryData _inMemoryData;
        

        private List<FilesAttenteGroup> _filesGroups;
        public List<FilesAttenteGroup> FilesGroups
        {
            get => _filesGroups;
            set => Set(() => FilesGroups, ref _filesGroups, value);
        }

        public Command<RayonFileAttente> ReserveFileCommand => new Command<RayonFileAttente>(file => ReserveFile(file).FireAndForget());
        public Command<TicketFileAttente> ShowTicketFileAttenteDetailsCommand => new Command<TicketFileAttente>(this.ShowTicketFileAttenteDetails);
        private readonly TimeSpan RefreshPeriodTimespan = TimeSpan.FromSeconds(30);
        
        public FilesAttenteViewModel() : base(LoadingMode.LoadFromCacheThenServer, StatisticsInfo.Modules.FileAttente, NorlavexService.TrackView.FileAttente)
        {
            FilesAttenteViewModel.Current = this;
        }

        public override void OnAppearing()
        {
            base.OnAppearing();
            // Removing before adding keeps one subscription however many times the page appears.
            App.AppContext.BackFromBackground -= this.RefreshDataFromBackBackground;
            App.AppContext.BackFromBackground += this.RefreshDataFromBackBackground;
        }

        public override Task<bool> LoadDataFromCache()
        {
            DependencyService.Get<NotificationService>().RegisterNotificationUI(NotificationRegisterOrigin.Lineberty, true);
            return this.LoadData(false);
        }

        public override async Task<bool> LoadDataFromServer()
        {
            var result = await this.LoadData(true);
            // Runs after every server load, but InitializeTimer starts at most one polling loop.
            InitializeTimer();
            return result;
        }

        private bool _isTimerActive;
        /// <summary>
        /// Set once the rating popup has been pushed, so later responses still flagged for
        /// evaluation do not open it again.
        /// </summary>
        private bool _notationAlreadySeen;

        private void InitializeTimer()
        {
            if (_isTimerActive)
            {
                return;
            }
            _isTimerActive = true;
            this.RunRefreshingTimer();
        }

        private void RunRefreshingTimer()
        {
            // Returning true schedules the next tick in 30 seconds; returning false ends the loop
            // for good, which is why the flag is cleared so InitializeTimer can start a new one.
            Device.StartTimer(RefreshPeriodTimespan, () =>
            {
                if (this.ViewModelCancellationToken.IsCancellationRequested || !App.AppContext.IsInForeground)
                {
                    _isTimerActive = false;
                    return false;
                }

                // Only a refresh that rebuilt the groups, while the network is up, clears
                // NoConnectionNoData; an unchanged response leaves it as it was.
                this.LoadData(true).ContinueWith(task =>
                {
                    if (task.Result && this.IsNetworkConnected)
                    {
                        ThreadHelper.InvokeOnUIThread(() => NoConnectionNoData = false);
                    }
                });

                return !this.ViewModelCancellationToken.IsCancellationRequested;
            });
        }

        private void RefreshDataFromBackBackground(object sender, EventArgs e)
        {
            // The timer stops itself once the app leaves the foreground, so coming back reloads
            // now and starts polling again.
            LoadData(true).FireAndForget();
            InitializeTimer();
        }
        
        /// <summary>
        /// Returns true only when new groups were built; false means the cache was empty or the
        /// server data was missing or unchanged.
        /// </summary>
        private async Task<bool> LoadData(bool getServerData)
        {
            var CRCServices = DependencyService.Get<CRCCacheService>();

            List<FilesAttenteGroup> filesGroups = null;
            
            try
            {
                var currentData = new InMemoryData();
                if (!getServerData)
                {
                    var response = await CRCServices.Get<FilesAndTicketResponse>(Models.Services.ServiceDescriptor.GET_FILES_AND_TICKET_ATTENTE, this.ViewModelCancellationToken);
                    currentData.TicketsFilesAttente = response?.TicketsFilleAttente;
                    currentData.FilesAttente = response?.FileAttente;
                    if (currentData.IsEmpty)
                    {
                        return false;
                    }
                }
                else
                {
                    var response = await CRCServices.FetchAsync<FilesAndTicketResponse>(Models.Services.ServiceDescriptor.GET_FILES_AND_TICKET_ATTENTE, this.ViewModelCancellationToken);

                    if (response != null && response.EvaluationRequired)
                    {
                        // The one-second delay lets navigation settle before the check; the popup
                        // opens only if the last view of the current tab is the waiting-queue
                        // view.
                        Task.Delay(TimeSpan.FromSeconds(1)).ContinueWith(task =>
                        {
                            Controls.Navigation.TabControlBase currentTab = this.NavigationService.GetCurrentTabControl();
                            TabContentView currentContent = currentTab?.GetViews()?.LastOrDefault();

                	        if (this._notationAlreadySeen || currentContent == null || currentContent.ToString() != typeof(Bill.UI.FileAttente.FilesAttenteView).ToString())
                	        {
                		        return;
                	        }

                	        this.NavigationService.PushPopin(new FileServiceNotationViewModel());
                	        this._notationAlreadySeen = true;

                        }).FireAndForget();
                    }

                    currentData.TicketsFilesAttente = response?.TicketsFilleAttente;
                    currentData.FilesAttente = response?.FileAttente;
                    // An unchanged response returns false before any rebuild, so the UI keeps its
                    // current groups.
                    if (currentData.IsEmpty || _inMemoryData.IsEqualWith(currentData))
                    {
                        return false;
                    }
                }

                _inMemoryData = currentData;

                filesGroups = new List<FilesAttenteGroup>();
                if (currentData.TicketsFilesAttente != null && currentData.TicketsFilesAttente.Any())
                {
                    var grp = new FilesAttenteGroup() { Name = TextResources.File_Ecran_SectionTickets };
                    // Called tickets come first, then tickets whose status value is below Called;
                    // statuses above Called are left out of this section.
                    grp.AddRange(currentData.TicketsFilesAttente
                                .Where(ticketsFileAttente => ticketsFileAttente.Status == TicketStatus.Called)
                                .Select(ticketReadyInstance => new TicketFileAttenteReadyContainer
                                {
                                    Item = ticketReadyInstance

                                }));
                    grp.AddRange(currentData.TicketsFilesAttente
                                .Where(ticketFileAttente => ((int)ticketFileAttente.Status) < ((int)TicketStatus.Called))
                                .Select(ticketNotReadyInstance => new TicketFileAttenteContainer
                                {
                                    Item = ticketNotReadyInstance
                                }));

                    // The section is skipped when no ticket matched, for example when every ticket
                    // has a status above Called.
                    if (grp.Any())
                    {
                        filesGroups.Add(grp);
                    }
                }

                if (currentData.FilesAttente != null && currentData.FilesAttente.Any())
                {
                    var grp = new FilesAttenteGroup() { Name = TextResources.File_Ecran_SectionFiles };
                    // Open queues are listed before closed ones; since every queue is one or the
                    // other, this section is added whenever the list is non-empty.
                    grp.AddRange(currentData.FilesAttente.Where(fileAttente => fileAttente.IsOpen)
                                .Select(fileOpenInstance => new FileAttenteOpenContainer
                                {
                                    Item = fileOpenInstance
                                }));
                    grp.AddRange(currentData.FilesAttente.Where(fileAttente => !fileAttente.IsOpen)
                                .Select(fileClosedInstance => new FileAttenteClosedContainer
                                {
                                    Item = fileClosedInstance
                                }));

                    filesGroups.Add(grp);

                }

                // Finished tickets get their own trailing section, shown with the same ready
                // container as called tickets.
                if (currentData.TicketsFilesAttente != null)
                {
                    if (currentData.TicketsFilesAttente.Any(ticket => ticket.Status == TicketStatus.Finished))
                    {
                        var grpReady = new FilesAttenteGroup() { Name = TextResources.File_Ecran_SectionTicketsPasses };
                        grpReady.AddRange(currentData.TicketsFilesAttente
                                    .Where(ticketsFileAttente => ticketsFileAttente.Status == TicketStatus.Finished)
                                    .Select(ticketReadyInstance => new TicketFileAttenteReadyContainer
                                    {
                                        Item = ticketReadyInstance
                                    }));
                        filesGroups.Add(grpReady);
                    }
                }

                return true;
            }
            finally
            {
                // Runs on every exit, including the early false returns and exceptions, so
                // remaining times are redrawn against the current network state even when the
                // groups were not rebuilt.
                ThreadHelper.InvokeOnUIThread(() =>
                {
                    if (filesGroups != null)
                    {
                        this.FilesGroups = filesGroups;
                    }
                    
                    UpdateRemainingTime(this.FilesGroups);
                });
            }
        }

        private void UpdateRemainingTime(List<FilesAttenteGroup> filesGroups)
        {
            if (filesGroups == null)
            {
                return;
            }

            foreach (var item in filesGroups.SelectMany(fileGroup => fileGroup.ToList()))
            {
                UpdateItemRemainingTime(item.Item);
            }
        }

        internal void UpdateItemRemainingTime(IFileAttenteItem fileAttenteItem)
        {
            // While offline each item shows "-" instead of its minute count, so stale estimates
            // are not displayed.
            fileAttenteItem.RemainingMinutesDisplay = this.IsNetworkConnected ? fileAttenteItem.RemainingMinutes.ToString() : "-";
        }

        private async Task ReserveFile(RayonFileAttente fileAttente)
        {
            // Without a connection only an error shows and no request is sent.
            if (!IsNetworkConnected)
            {
                MessageHelper.DisplayError(TextResources.Commun_PopUp_Oups, TextResources.Commun_PasDeConnexion_Description);
                return;
            }

            try
            {
                ThreadHelper.InvokeOnUIThread(() =>
                {
                    this.IsLoading = true;
                });

                var requestBody = new ReserveTicketPayload
                {
                    IdFile = fileAttente.IdFile,
                    IdType = fileAttente.IdType
                };

                var response = await DependencyService.Get<HttpService>().Post<Services.Http.GenericResponse<ReserveTicketResponse>>(Models.Services.ServiceDescriptor.RESERVER_FILE_ATTENTE_TICKET, requestBody);
                // On error the server's refusal shows and the list is not refreshed; IsLoading is
                // still cleared by the finally block.
                if (response == null || response.HasError())
                {
                    // A null response ends the reservation silently, with no message.
                    if (response != null)
                        MessageHelper.DisplayError(TextResources.Commun_PopUp_Oups, response.ErrorMsg);
                    return;
                }

                // Not awaited, so IsLoading is cleared before the list finishes reloading.
                LoadData(true).FireAndForget();
            }
            finally
            {
                ThreadHelper.InvokeOnUIThread(() =>
                {
                    this.IsLoading = false;
                });
            }
        }

        private void ShowTicketFileAttenteDetails(TicketFileAttente ticket)
        {
            TicketFileAttenteDetailsViewModel ticketFileAttenteDetails = new TicketFileAttenteDetailsViewModel();
	        // The details view model receives only the ticket's Id, under the "id" parameter.
	        ticketFileAttenteDetails.AddParameter("id", ticket.Id);
	        this.NavigationService.PushModal(ticketFileAttenteDetails);
        }

        public override void OnDisappearing(bool mustPersist = false)
        {
            base.OnDisappearing(mustPersist);
            App.AppContext.BackFromBackground -= this.RefreshDataFromBackBackground; //J'enlève l'event de rafraichissement au retour de background, car la page n'est pas visible
        }
        
        
    }
}
