/*
 * Loads the advantages history, either from cache or from the server, and turns each returned
 * operation into an AdvantagesHistoryGroup sorted by start date. The grouped list is exposed
 * through the AdvantagesHistoryGroupList property for binding. The base class is built with a
 * cache-then-server loading mode. LoadDataFromCache and LoadDataFromServer both go through
 * LoadAsync and differ only in the forceServerData flag. The last accepted list is kept between
 * calls, so a server result that matches it does not rebuild the groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bill.Extensions;
using Bill.Helpers;
using Bill.Models.Compte;
using Bill.Models.Services;
using Bill.Services;
using static Bill.Services.NorlavexService;
using Bill.Services.Http;
using Bill.Services.Statistics;
using Bill.Tools.Messages;
using Bill.ViewModels;
using Xamarin.Forms;

namespace Bill.UI.Compte
{
    public class AdvantagesHistoryViewModel : ViewModelCacheAware
    {
        /// <summary>
        /// Last list that was accepted. It stays null until the first successful load, so the first
        /// server fetch is never compared against anything.
        /// </summary>
        private List<AdvantagesHistoryOperation> _advantagesHistory = null;

        private List<AdvantagesHistoryGroup> _advantagesHistoryGroupList;
        public List<AdvantagesHistoryGroup> AdvantagesHistoryGroupList
        {
            get => _advantagesHistoryGroupList;
            set => Set(() => AdvantagesHistoryGroupList, ref _advantagesHistoryGroupList, value);
        }

        public AdvantagesHistoryViewModel() :
            base(LoadingMode.LoadFromCacheThenServer, Bill.Services.Statistics.StatisticsInfo.Modules.Tickets, TrackView.None)
        {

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
        /// Returns true only when AdvantagesHistoryGroupList was replaced. It returns false when
        /// nothing arrived or when the server data is unchanged.
        /// </summary>
        public async Task<bool> LoadAsync(bool forceServerData = false)
        {
            var httpService = DependencyService.Get<CRCCacheService>();
            List<AdvantagesHistoryOperation> temp;
            if (!forceServerData)
            {
                // On the cache path any non-null result replaces the current data, with no
                // equality check.
                temp = await httpService.Get<List<AdvantagesHistoryOperation>>(ServiceDescriptor.GET_AVANTAGES_HISTORY, ViewModelCancellationToken, true);
                if (temp == null)
                    return false;
            }
            else
            {
                temp = await httpService.FetchAsync<List<AdvantagesHistoryOperation>>(ServiceDescriptor.GET_AVANTAGES_HISTORY, ViewModelCancellationToken, forceUpdate: false, throwsOnServerException: false);
                // An unchanged server result returns false before any rebuild, so the bound list
                // is not reassigned.
                if (temp == null)
                    return false;
                else if(_advantagesHistory != null && _advantagesHistory.IsEqualWith(temp))
                    return false;
            }

            _advantagesHistory = temp;

            List<AdvantagesHistoryGroup> advantagesHistoryGroup = new List<AdvantagesHistoryGroup>();
            foreach (var historyOperation in _advantagesHistory)
            {
                var historyGroup = new AdvantagesHistoryGroup(historyOperation.StartDate, historyOperation.EndDate, historyOperation.Movements);
                advantagesHistoryGroup.Add(historyGroup);
            }

            // Groups are sorted ascending by StartDate, and OrderBy keeps the incoming order for
            // equal dates. An empty result still yields an empty list and returns true.
            AdvantagesHistoryGroupList = advantagesHistoryGroup.OrderBy(group => group.StartDate).ToList();

            return true;
        }
    }
}
