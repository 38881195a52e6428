/*
 * View model for a list of mobile payment transactions grouped by store name. OnAppearing shows
 * the loading state, and OnNavigationCompleted then starts a background load. Pull-to-refresh runs
 * the same load with isRefresh set, toggling IsRefreshing around it. Load checks connectivity,
 * fetches the transaction list from the payment service, builds one group per store, and sets
 * NoPaiement, NoConnectionNoData and GroupedPaiements from the result.
 */
using Bill.Core;
using Bill.Models;
using Bill.Models.PaiementMobile;
using Bill.Tools.Framework;
using static Bill.Tools.Messages.Msg;
using VelraDor.EntryPoint;
using VelraDor.Interfaces;
using VelraDor.Model;
using GalaSoft.MvvmLight.Messaging;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;

namespace Bill.UI.PaiementMobile.History
{
    public class HistoryPaiementListViewModel : PaymentViewModelBase
    {
        /// <summary>
        /// True when the service returned no transactions; Load sets it together with
        /// GroupedPaiements.
        /// </summary>
        private bool _noPaiement;
        public bool NoPaiement
        {
            get => _noPaiement;
            set => Set(() => NoPaiement, ref _noPaiement, value);
        }

        private List<HistoryPaiementListGrouped> _groupedPaiements;
        public List<HistoryPaiementListGrouped> GroupedPaiements
        {
            get => _groupedPaiements;
            set => Set(() => GroupedPaiements, ref _groupedPaiements, value);
        }

        /// <summary>
        /// A new CommandAsync is created on each read of this property.
        /// </summary>
        public CommandAsync RefreshCommand => new CommandAsync(Refresh);
        async Task Refresh()
        {
            // IsRefreshing is set before the load and cleared after it, both through ThreadHelper.
            ThreadHelper.InvokeOnUIThread(() =>
            {
                IsRefreshing = true;
            }, false);
            await Load(true);
            ThreadHelper.InvokeOnUIThread(() =>
            {
                IsRefreshing = false;
            }, false);

        }

        public override void OnAppearing()
        {
            base.OnAppearing();
            // Every return from Load clears this flag again.
            IsLoading = true;
        }

        public override void OnNavigationCompleted()
        {
            base.OnNavigationCompleted();
            // The task is not awaited, so navigation finishes while the data loads.
            Load().FireAndForget();
        }
       
        async Task Load(bool isRefresh = false)
        {
            
            // On a refresh without network, only a warning is shown; the current list and
            // NoConnectionNoData stay as they are.
            if (!IsNetworkConnected && isRefresh)
            {
                Messenger.Default.Send(new DisplayStatusMessage(DisplayStatusMessage.GeneralMessage.NoConnexion, DisplayStatusMessage.Severity.Warning));
                ThreadHelper.InvokeOnUIThread(() => IsLoading = false, false);
                return;
            }

            if (!IsNetworkConnected)
            {
                // On the first load without network, NoConnectionNoData is also set.
                NoConnectionNoData = true;
                Messenger.Default.Send(new DisplayStatusMessage(DisplayStatusMessage.GeneralMessage.NoConnexion, DisplayStatusMessage.Severity.Warning));
                ThreadHelper.InvokeOnUIThread(() => IsLoading = false, false);
                return;
            }
          
             List<HistoryPaiementListGrouped> newGroupedList = new List<HistoryPaiementListGrouped>();
            SdkResponse sdk = await _paiementMobileService.GetTransactionList();
            if (sdk.IsSuccess())
            {
                NoConnectionNoData = false;
                TransactionList transactionList = sdk.GetTransactionList();
                // A null Trs means there are no transactions; GroupedPaiements keeps its previous
                // value.
                if (transactionList.Trs == null)
                {
                    NoPaiement = true;
                    ThreadHelper.InvokeOnUIThread(() => IsLoading = false, false);
                    return;
                }

                //group entries  by store
                foreach (var trs in transactionList.Trs.GroupBy(transaction => transaction.StoreName))
                {
                    // Example: transactions at stores A, B, A give two groups, A with two items
                    // and B with one, in order of first appearance; each item is wrapped in a
                    // PaiementMobileTransaction.
                    HistoryPaiementListGrouped historyPaiementListGrouped = new HistoryPaiementListGrouped();
                    historyPaiementListGrouped.StoreName = trs.Key;
                    historyPaiementListGrouped.AddRange(trs.Select(sdktransaction => new PaiementMobileTransaction(sdktransaction)).ToList(), NotifyCollectionChangedAction.Add);
                    newGroupedList.Add(historyPaiementListGrouped);
                } 

                // A non-null but empty Trs also ends here, with NoPaiement set and the old groups
                // left in place.
                if (!newGroupedList.Any())
                {
                    NoPaiement = true;               
                }
                else
                {
                    this.GroupedPaiements = newGroupedList;
                    NoPaiement = false;
                }
            }
            else
            {
                // A failed service response is treated as having no data.
                NoConnectionNoData = true;
            }

            // Reached after both success and failure responses to end the loading state.
            ThreadHelper.InvokeOnUIThread(() => IsLoading = false, false);

        }
    }
}
