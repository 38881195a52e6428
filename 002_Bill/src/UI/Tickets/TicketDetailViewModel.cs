/*
 * Backs a ticket detail screen: it loads one ticket's details from the cache and then from the
 * server, and from there starts the billing flow. LoadAsync takes three navigation parameters and
 * matches them against the cached ticket list to find the light ticket. From that ticket it builds
 * the page titles and the request for the details. RequestBill then checks the network and billing
 * eligibility. BillTypeChoiceRedirection asks the user between whole-ticket and item-level billing
 * and pushes the matching view model.
 */
using Bill.Models.Services;
using Bill.Models.Tickets;
using Bill.Services;
using static Bill.Services.NorlavexService;
using Bill.Services.Http;
using Bill.Services.Statistics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Bill.Extensions;
using Bill.Helpers;
using Bill.Data;
using Bill.ViewModels;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;

namespace Bill.UI.Tickets
{
    public class TicketDetailViewModel : ViewModelCacheAware
    {
        /// <summary>
        /// Keys looked up in Parameters by LoadAsync; all three must be present for a load to
        /// proceed.
        /// </summary>
        internal const string TicketIdKey = "id";
        internal const string TicketIdStoreKey = "idstore";
        internal const string TicketDateKey = "date";

        /// <summary>
        /// Details last read from the cache, kept so a later server load can skip an identical
        /// result.
        /// </summary>
        private TicketDetail _oldTicketDetail;
        TicketDetail _ticketFull;
        bool _ticketMissing;
        private string _pageTitle;
        private string _pageSubTitle;
        private string _ticketHtml;

        public TicketDetail TicketFull
        {
            get { return _ticketFull; }
            set
            {
                // TicketHtml is refreshed from the new detail's TicketView only when Set reports
                // an actual change.
                if (Set(() => TicketFull, ref _ticketFull, value))
                {
                    TicketHtml = _ticketFull.TicketView;
                }
            }
        }

        public string TicketHtml
        {
            get { return _ticketHtml; }
            set { Set(() => TicketHtml, ref _ticketHtml, value); }
        }

        public bool TicketMissing
        {
            get { return _ticketMissing; }
            set { Set(() => TicketMissing, ref _ticketMissing, value); }
        }

        public string PageTitle
        {
            get { return _pageTitle; }
            set { Set(() => PageTitle, ref _pageTitle, value); }
        }

        public string PageSubTitle
        {
            get { return _pageSubTitle; }
            set { Set(() => PageSubTitle, ref _pageSubTitle, value); }
        }

        public bool IsNotMC18
        {
            get { return !App.AppContext.IsMc18; }
        }

        public Xamarin.Forms.Command RequestBillCommand
        {
            // Each read builds a new command bound to RequestBill; the bound view passes the
            // TicketDetail as the parameter.
            get { return new Command<TicketDetail>(RequestBill); }
        }

        public TicketDetailViewModel()
            : base(LoadingMode.LoadFromCacheThenServer, StatisticsInfo.Modules.Tickets, TrackView.None)
        {
        }

        public override async Task<bool> LoadDataFromCache()
        {
            return await LoadAsync(false);
        }

        public override async Task<bool> LoadDataFromServer()
        {
            return await LoadAsync(true);
        }

        /// <summary>
        /// Returns true only when the view state was updated; any exception, missing parameter or
        /// unmatched ticket yields false with the state untouched.
        /// </summary>
        public async Task<bool> LoadAsync(bool isFromServer)
        {
            try
            {
                var ticketIdParameter = Parameters.FirstOrDefault(parameter => parameter.Key == TicketIdKey);
                var ticketIdStoreParameter = Parameters.FirstOrDefault(parameter => parameter.Key == TicketIdStoreKey);
                var ticketDateParameter = Parameters.FirstOrDefault(parameter => parameter.Key == TicketDateKey);
                if (ticketIdParameter == null || ticketIdStoreParameter == null || ticketDateParameter == null)
                    return false;

                //On a besoin du ticket light pour les informations : mc/lieu/date
                var ticketListGetResult = DependencyService.Get<CRCCacheService>();
                var ticketsList = await ticketListGetResult.GetOrFetchAsync<List<TicketList>>(ServiceDescriptor.GET_TICKETS, ViewModelCancellationToken);
                //Si on n'a pas de ticket cached alors No connect
                if (ticketsList == null)
                    NoConnectionNoData = true;
                // Flattens the per-store lists into one list, stamping each ticket with its
                // parent's StoreId so the match below can compare the store.
                var tickets = new List<Ticket>();
                foreach (var ticket in ticketsList)
                {
                    foreach (var t in ticket.Tickets)
                    {
                        t.TicketStoreId = ticket.StoreId;
                        tickets.Add(t);
                    }
                }
                // All three parameter values must match, and the date is compared on its display
                // string, not the DateTime.
                var ticketLight = tickets.FirstOrDefault(ticket =>
                    ticket.TicketId == ticketIdParameter.Value &&
                    ticket.TicketStoreId == ticketIdStoreParameter.Value &&
                    ticket.TicketDateDisplay == ticketDateParameter.Value);
                if (ticketLight == null)
                    return false;
                PageTitle = String.Format(TextResources.Ticket_Detail_Date, ticketLight.TicketDate.ToFormattedShortDate());
                PageSubTitle = ticketLight.TicketStore;
                // The payload carries only the date part of TicketDate, so the time of day is
                // dropped from the request.
                var getPayload = new TicketDetailPayload { TicketId = ticketLight.TicketId, TicketStore = ticketLight.TicketStoreId , TicketDate = ticketLight.TicketDate.Date};
                var dataResult = DependencyService.Get<CRCCacheService>();
                // The cache key joins store id, ticket id and displayed date with underscores,
                // e.g. store S, ticket I, date text D gives "S_I_D", so each ticket gets its own
                // cache entry.
                var cacheKey = ticketLight.TicketStoreId + "_" + ticketLight.TicketId + "_" + ticketLight.TicketDateDisplay;
                TicketDetail ticketDetail;
                if (isFromServer == false)
                {
                    // Cache path: a miss returns false, and a hit is remembered for comparison
                    // with the later server result.
                    ticketDetail = await dataResult.Get<TicketDetail>(new ServiceDescriptor(ServiceDescriptor.GET_TICKET_DETAILS, cacheKey, getPayload), ViewModelCancellationToken, true);
                    if (ticketDetail == null)
                        return false;
                    _oldTicketDetail = ticketDetail;
                }
                else
                {
                    ticketDetail = await dataResult.FetchAsync<TicketDetail>(new ServiceDescriptor(ServiceDescriptor.GET_TICKET_DETAILS, cacheKey, getPayload), ViewModelCancellationToken);
                    // Server path: returns false when nothing came back or when the fetched
                    // details equal the cached copy, so the page is not rebound with the same
                    // data.
                    if (ticketDetail == null || (_oldTicketDetail != null && _oldTicketDetail.IsEqualWith(ticketDetail)))
                        return false;
                }
                if (ticketDetail != null)
                {
                    // An empty TicketId from the service means the ticket has no details, and the
                    // page switches to its missing state instead of binding TicketFull.
                    if (ticketDetail.TicketId.Length == 0)
                        TicketMissing = true;
                    else
                    {
                        TicketFull = ticketDetail;
                        // The store id from the light ticket is copied onto the detail so that the
                        // billing view models receive it.
                        TicketFull.TicketStoreId = ticketLight.TicketStoreId;
                    }
                }
                else
                    TicketMissing = true;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Redirige à la facturation en fonction du BillType
        /// </summary>
        /// <param name="ticketDetail"></param>
        private void RequestBill(TicketDetail ticketDetail)
        {
            // A null parameter shows the generic request error and stops before any network or
            // eligibility check.
            if (ticketDetail == null)
            {
                MessageHelper.DisplayInformation(TextResources.Ticket_Detail_TitreDemandeFacture,
                 TextResources.Ticket_Detail_ErreurDemande);
                return;
            }

            if (IsNetworkConnected)
            {
                // Billing is offered only for a present ticket flagged TicketCanBeBilled;
                // otherwise the date-exceeded message is shown.
                if (!TicketMissing && ticketDetail.TicketCanBeBilled)
                    BillTypeChoiceRedirection(ticketDetail);
                else
                    MessageHelper.DisplayInformation(TextResources.Ticket_Detail_TitreDemandeFacture,
                        TextResources.Ticket_Detail_DateDepasseDemande);
            }
            else
                MessageHelper.DisplayInformation(TextResources.Ticket_Detail_TitreDemandeFacture,
                 TextResources.Commun_PasDeConnexion_Description);
        }

        /// <summary>
        /// Redirection
        /// 
        /// </summary>
        private async void BillTypeChoiceRedirection(TicketDetail t)
        {
            string SELECTEUR_TITRE = TextResources.Ticket_Detail_OptionTitre;
            string TOUT_TICKET = TextResources.Ticket_Detail_OptionToutTicket;
            string CERTAINS_ARTICLES = TextResources.Ticket_Detail_OptionCertainArticle;

            string actionSheetResult = string.Empty;

            // BillType picks the offered options: 1 offers the whole ticket only; 2 offers the
            // whole ticket, plus item selection when more than one item is unbilled; 3 offers item
            // selection only. Any other value shows no sheet and leaves the result empty.
            switch (t.BillType)
            {
                case 1:
                    actionSheetResult = await Application.Current.MainPage.DisplayActionSheet(SELECTEUR_TITRE,
                        TextResources.Commun_PopUp_Annuler, null, TOUT_TICKET);
                    break;
                // Can Ticket all be billed
                case 2:
                    if (t.UnbilledItems.Count > 1)
                    {
                        actionSheetResult = await Application.Current.MainPage.DisplayActionSheet(SELECTEUR_TITRE,
                            TextResources.Commun_PopUp_Annuler, null, TOUT_TICKET, CERTAINS_ARTICLES);
                    }
                    else
                    {
                        actionSheetResult = await Application.Current.MainPage.DisplayActionSheet(SELECTEUR_TITRE,
                            TextResources.Commun_PopUp_Annuler, null, TOUT_TICKET);
                    }
                    break;
                // This remaining Ticket can be bille
                case 3:
                    actionSheetResult = await Application.Current.MainPage.DisplayActionSheet(SELECTEUR_TITRE,
                        TextResources.Commun_PopUp_Annuler, null, CERTAINS_ARTICLES);
                    break;
                default:
                    break;

            }
           
            // The result is compared with the option labels themselves, so cancelling or an empty
            // result matches neither branch and nothing happens.
            if (actionSheetResult == TOUT_TICKET)
            {
                // FullBilling is set on TicketFull, while navigation uses the ticket passed in as
                // t.
                TicketFull.FullBilling = true;
                GoToBillAddressSelection(t);
            }
            else if (actionSheetResult == CERTAINS_ARTICLES)
            {
                TicketFull.FullBilling = false;
                GoToBillItemsSelection(t);
            }
        }

        /// <summary>
        /// Redirection vers une facture partielle
        /// </summary>
        private void GoToBillItemsSelection(TicketDetail t)
        {
            // Pushes the item-selection step for partial billing inside the current tab.
            NavigationService.PushViewFromTabControl(new BillItemsSelectionViewModel(t));
        }
        
        /// <summary>
        /// Redirection vers une facture intégrale
        /// </summary>
        private void GoToBillAddressSelection(TicketDetail t)
        {
            // Pushes the address-selection step directly, since full billing needs no item choice.
            NavigationService.PushViewFromTabControl(new BillAddressSelectionViewModel(t));
        }

    }
}
