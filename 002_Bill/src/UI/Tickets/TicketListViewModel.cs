/*
 * Builds the store-grouped ticket and invoice list for the tickets screen, and handles navigation
 * to ticket detail, bill copy downloads and the preferences page. LoadDataFromCache and
 * LoadDataFromServer both call LoadAsync, with false and true. The cache pass keeps snapshots of
 * the tickets and personal data, which the server pass compares against so it can skip rebuilding
 * an unchanged list. Each rebuild turns the per-store TicketList entries into GroupingTicketList
 * groups, copies store data onto every ticket and bill, then updates NoData and the demat banner
 * flag, whose changes raise TicketDematVisibilityChanged.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Bill.Models.Tickets;
using Bill.Models.Services;
using Bill.Services;
using Bill.Helpers;
using Bill.Tools.Framework;
using PCLStorage;
using System.Threading;
using Bill.Services.Statistics;
using static Bill.Services.NorlavexService;
using Bill.Data;
using Bill.UI.Compte;
using Bill.UI.PCE;
using Bill.Extensions;
using Bill.Models.Compte;
using Bill.ViewModels;

namespace Bill.UI.Tickets
{
    public class TicketListViewModel : ViewModelCacheAware
    {
        /// <summary>
        /// The base receives the LoadFromCacheThenServer mode, the Tickets statistics module and
        /// the TicketsFactures tracked view; the two Load overrides below supply the cache and
        /// server halves of that mode.
        /// </summary>
        public TicketListViewModel() : base(LoadingMode.LoadFromCacheThenServer, StatisticsInfo.Modules.Tickets, TrackView.TicketsFactures)
        {
        }

        /// <summary>
        /// Expression-bodied, so every read of the property builds a new Command instance.
        /// </summary>
        public Command GoToMesPreferencesCommand =>
            new Command(() =>
            {
                GoToMesPreferences();
            });

        /// <summary>
        /// The command parameter must be a FactureSimple; the download task is not awaited, so the
        /// command returns at once while the loader flag shows progress.
        /// </summary>
        public Command RequestBillCopyCommand =>
            new Command<FactureSimple>((bill =>
            {
                RequestBillCopyAsync(bill).FireAndForget();
            }));

        /// <summary>
        /// Raised only when IsTicketDematBannerVisible actually changes value, not on every
        /// assignment.
        /// </summary>
        public event EventHandler TicketDematVisibilityChanged;

        #region Private variables

        private Ticket _selectedTicket;
        private bool _noData;
        /// <summary>
        /// Groups shown by the view, one per store, each holding that store's tickets.
        /// </summary>
        private List<GroupingTicketList> _storeTicketList;
        private readonly OpenFileHelper _openFileHelper = new OpenFileHelper();
        private bool _isTicketDematBannerVisible;
        /// <summary>
        /// Ticket snapshot, set only by a cache load; a later server load compares its result
        /// against it to decide whether to rebuild.
        /// </summary>
        private List<TicketList> _oldTicketList;
        /// <summary>
        /// Personal data snapshot from the cache load, replaced when a server load brings different
        /// data.
        /// </summary>
        private AccountPersonalData _oldPersonalInformation;

        #endregion

        #region Public variables

        /// <summary>
        /// Has no tickets/factures
        /// </summary>
        public bool NoData { get { return _noData; } set { Set(() => NoData, ref _noData, value); } }

        /// <summary>
        /// List displayed
        /// </summary>
        public List<GroupingTicketList> StoreTicketList { get { return _storeTicketList; } set { Set(() => StoreTicketList, ref _storeTicketList, value); } }

        /// <summary>
        /// Visibility of the ticket demat banner
        /// </summary>

        public bool IsTicketDematBannerVisible
        {
            get { return _isTicketDematBannerVisible; }
            set
            {
                // Set returns true only when the stored value changed, so the event is not raised
                // when the same value is assigned again.
                if (Set(() => IsTicketDematBannerVisible, ref _isTicketDematBannerVisible, value))
                {
                    TicketDematVisibilityChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public Ticket SelectedTicket
        {
            get { return _selectedTicket; }
            set
            {
                // Only a non-null selection navigates; GoToTicketDetail assigns null straight
                // back, which re-enters this setter but stops at the null check, so the same
                // ticket can be tapped again.
                if (Set(() => SelectedTicket, ref _selectedTicket, value) && SelectedTicket != null)
                {
                    GoToTicketDetail(value);
                }
            }
        }

        #endregion

        public override Task<bool> LoadDataFromCache()
        {
            return LoadAsync(false);
        }

        public override Task<bool> LoadDataFromServer()
        {
            return LoadAsync(true);
        }

        /// <summary>
        /// Returns false when the tickets cannot be loaded or the server list matches the cached
        /// one; otherwise it rebuilds StoreTicketList and returns whether that list has any store.
        /// </summary>
        public async Task<bool> LoadAsync(bool forceServerData = false)
        {
            // initialize cache
            CRCCacheService cache = DependencyService.Get<CRCCacheService>();

            List<TicketList> listTickets;
            AccountPersonalData accountPersonalData;

            if (!forceServerData)
            {
                // load tickets from cache
                listTickets = await cache.Get<List<TicketList>>(ServiceDescriptor.GET_TICKETS, ViewModelCancellationToken, true);
                if (listTickets == null)
                {
                    return false;
                }
                // Kept for comparison by the server pass that follows.
                _oldTicketList = listTickets;

                // load information from cache
                accountPersonalData = await cache.Get<AccountPersonalData>(ServiceDescriptor.MON_COMPTE_INFORMATIONS, ViewModelCancellationToken, false);
                _oldPersonalInformation = accountPersonalData;
            }
            else
            {
                // load tickets from server
                listTickets = await cache.FetchAsync<List<TicketList>>(ServiceDescriptor.GET_TICKETS, ViewModelCancellationToken, false, false);
                // A null server result leaves the cached list, NoData and the banner as they were.
                if (listTickets == null)
                {
                    return false;
                }

                // load information from server
                accountPersonalData = await cache.FetchAsync<AccountPersonalData>(ServiceDescriptor.MON_COMPTE_INFORMATIONS, ViewModelCancellationToken, false, false);
            }

            // check if there are some changes
            if (forceServerData)
            {
                // check if something has changed
                if (_oldPersonalInformation != null && !_oldPersonalInformation.IsEqualWith(accountPersonalData))
                {
                    // Replacing the snapshot means the next server load compares against this
                    // newer data.
                    _oldPersonalInformation = accountPersonalData;

                    // update visibility ticket demat
                    MajTicketDemat(accountPersonalData);
                }

                // An empty cached list never counts as unchanged: with 0 cached stores and 0
                // server stores the list is still rebuilt, which lets NoData become true. When the
                // lists match, the method returns here, before the banner update further down,
                // which is why personal data changes are applied above.
                if (_oldTicketList != null && _oldTicketList.Any() && _oldTicketList.IsEqualWith(listTickets))
                {
                    // list of the tickets has not changed
                    return false;
                }
            }

            // initialize stotre list
            List<GroupingTicketList> tempList = new List<GroupingTicketList>();

            // process to the store list
            foreach (TicketList item in listTickets)
            {
                // create new parent
                var groupingTicketListParent = new GroupingTicketList()
                {
                    StoreName = item.StoreName,
                    BillCopyAvailable = item.BillCopyAvailable,
                    TicketsDaysofHistory = item.TicketsDaysofHistory,
                    StoreId = item.StoreId
                };

                // process each tickets
                Ticket lastTicket = item.Tickets.Last();
                foreach (Ticket ticket in item.Tickets)
                {
                    if (ticket.Factures != null)
                    {
                        // The bill's store values are copied on so RequestBillCopyAsync can build
                        // its payload from the bill alone.
                        foreach (FactureSimple bill in ticket.Factures)
                        {
                            bill.BillCopyAvailable = groupingTicketListParent.BillCopyAvailable;
                            bill.BillStoreId = groupingTicketListParent.StoreId;
                        }
                    }

                    ticket.TicketStore = groupingTicketListParent.StoreName;
                    ticket.TicketStoreId = groupingTicketListParent.StoreId;
                    // Reference comparison with the last element, so in a store with 3 distinct
                    // tickets only the third gets IsLast true.
                    ticket.IsLast = (ticket == lastTicket);
                    groupingTicketListParent.Add(ticket);
                }

                tempList.Add(groupingTicketListParent);
            }

            StoreTicketList = tempList;
            // Only a server load can set NoData; an empty cache result leaves it false, so the
            // empty state is not shown before the server answers.
            NoData = forceServerData && !StoreTicketList.Any();

            // update visibility ticket demat
            MajTicketDemat(accountPersonalData);

            return StoreTicketList.Any();
        }

        private void MajTicketDemat(AccountPersonalData accountPersonalData)
        {
            // With no personal data or no stores, the banner keeps its previous visibility.
            if (accountPersonalData != null && StoreTicketList.Any())
            {
                // Visible only when demat is available but not yet activated: IsTicketDematDispo
                // true and IsTicketDematActivated false gives true; any other combination gives
                // false.
                IsTicketDematBannerVisible = (!accountPersonalData.IsTicketDematActivated && accountPersonalData.IsTicketDematDispo);
            }
        }

        /// <summary>
        /// Request a bill copy
        /// </summary>
        /// <param name="bill"></param>
        private async Task RequestBillCopyAsync(FactureSimple bill)
        {
            // Without a connection, no request is made and only the no-internet message is shown.
            if (IsNetworkConnected)
            {
                // show loader
                ThreadHelper.InvokeOnUIThread(() => { IsLoading = true; });

                // The finally block clears the loader even when the fetch or the file writing
                // throws.
                try
                {
                    // prepare the demand
                    BillCopyPayload payload = new BillCopyPayload()
                    {
                        BillId = bill.BillNumber,
                        TicketStoreId = bill.BillStoreId
                    };

                    // ask for the bill copy
                    BillCopy newBill = await DependencyService.Get<CRCCacheService>()
                        .FetchAsync<BillCopy>(
                            new ServiceDescriptor(
                                ServiceDescriptor.REQUEST_BILL_COPY,
                                payload
                            ), ViewModelCancellationToken, true, false);

                    // check if data has been received and create the file
                    if (newBill != null && newBill.CopyPDF != null)
                    {
                        // Bill numbers fill the file name pattern, so asking again for the same
                        // bill overwrites the earlier file, because CreatePDFFileAsync uses
                        // ReplaceExisting.
                        await CreatePDFFileAsync(newBill.CopyPDF, string.Format(TextResources.Ticket_GenerationFichier_Nom, bill.BillNumber));
                    }
                    else
                    {
                        // Covers both a missing response and a response without PDF content.
                        MessageHelper.DisplayInformation(TextResources.Ticket_Liste_DuplicataTitre, TextResources.Ticket_Liste_Reessayer);
                    }
                }
                finally
                {
                    // remove loader
                    ThreadHelper.InvokeOnUIThread(() => { IsLoading = false; });
                }
            }
            else
            {
                MessageHelper.DisplayInformation(TextResources.Ticket_Liste_DuplicataTitre, TextResources.Ticket_Liste_PasInternetDuplicata);
            }
        }

        /// <summary>
        /// Go to ticket detail
        /// </summary>
        /// <param name="value"></param>
        private void GoToTicketDetail(Ticket value)
        {
            SelectedTicket = null;
            // The selection has already been cleared above, so an offline tap leaves no ticket
            // selected.
            if (IsNetworkConnected)
            {
                var detailViewModel = new TicketDetailViewModel();
                // The detail view model receives the ticket id, its store id and its display date,
                // copied onto the ticket during LoadAsync.
                detailViewModel.AddParameter("id", value.TicketId);
                detailViewModel.AddParameter("idstore", value.TicketStoreId);
                detailViewModel.AddParameter("date", value.TicketDateDisplay);
                NavigationService.PushViewFromTabControl(detailViewModel);
            }
            else
            {
                MessageHelper.DisplayInformation(TextResources.Ticket_Liste_NavigationErreurTitre, TextResources.Ticket_Liste_NavigationErreurPasInternet);
            }
        }

        /// <summary>
        /// Create the duplicata pdf file in the phone
        /// </summary>
        /// <param name="base64StringPDF">The data with Base64</param>
        /// <param name="fileName">The name of the file</param>
        /// <returns></returns>
        private async Task CreatePDFFileAsync(string base64StringPDF, string fileName)
        {
            // convert Base64 string to byte
            var bytes = Convert.FromBase64String(base64StringPDF);

            // create file in the phone
            var file = await PCLStorage.SpecialFolder.Current.Local.CreateFileAsync(fileName, CreationCollisionOption.ReplaceExisting, new CancellationToken());

            // write data
            using (Stream stream = await file.OpenAsync(PCLStorage.FileAccess.ReadAndWrite))
            {
                // The using block disposes the stream before the file is opened, so all written
                // bytes are flushed first; invalid Base64 above throws a FormatException before
                // any file is created.
                await stream.WriteAsync(bytes, 0, bytes.Length);
            }

            // open the browser with the PDF file content
            _openFileHelper.OpenFileFromPath(file.Path, "application/pdf");
        }

        /// <summary>
        /// Go to PCE Settings
        /// </summary>
        private void GoToMesPreferences()
        {
            // Pushed from the tab control, the same way ticket detail is opened.
            NavigationService.PushViewFromTabControl<MesPreferencesViewModel>();
        }
    }
}
