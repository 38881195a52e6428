/*
 * Records module usage at most once per calendar day, posts unsent records to the statistics
 * service, and persists the record list in the cache. AddStatistic filters out disabled or
 * unmapped modules and then starts SendStatisticsAsync in the background. SendStatisticsAsync
 * loads cached records through InitializeAsync on first use, adds the new record, posts everything
 * unsent, and lets SaveStatisticStates prune and store the list. Sent records are kept for a day
 * so the duplicate check can still see them. ResetAsync clears the cache and reloads the list.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bill.Core;
using Bill.Extensions;
using Bill.Models.Services;
using Bill.Models.Statistics;
using Bill.Services.Http;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(Bill.Services.Statistics.StatisticsService))]

namespace Bill.Services.Statistics
{
    public class StatisticsService
    {
        /// <summary>
        /// Cache key under which the record list is stored.
        /// </summary>
        private const string StatisticsStateKey = "StatisticsState";
        /// <summary>
        /// Set by InitializeAsync so later sends skip the reload.
        /// </summary>
        private bool _initialized;
        /// <summary>
        /// Shared record list; SaveStatisticStates replaces it and ResetAsync sets it to null.
        /// </summary>
        private BlockingCollection<StatisticStateInfo> _statisticsStates;

        public bool StatisticsEnabled { get; set; }

        internal void AddStatistic(StatisticsInfo.Modules module)
        {
            if (!StatisticsEnabled || module == StatisticsInfo.Modules.None)
            {
                return;
            }

            // An unmapped module throws here, on the caller's thread, before any background work
            // starts.
            if (!StatisticsInfo.ModuleKeysAssociations.ContainsKey(module))
            {
                throw new NotImplementedException($"Module {Enum.GetName(typeof(StatisticsInfo.Modules), module)} no associated to a key");
            }

            // The task is not awaited, so the caller returns at once and send errors only reach
            // the log.
            Task.Factory.StartNew(() => SendStatisticsAsync(module));
        }

        private async Task<BlockingCollection<StatisticStateInfo>> InitializeAsync()
        {
            if (_statisticsStates == null)
            {
                var cachedStatisticsStates = await CacheService.Current.GetDataIfExistAsync<List<StatisticStateInfo>>(StatisticsStateKey);
                var loadedStatisticsStates = new BlockingCollection<StatisticStateInfo>();

                if (cachedStatisticsStates != null)
                {
                    foreach (var statisticStateItem in cachedStatisticsStates)
                    {
                        loadedStatisticsStates.Add(statisticStateItem);
                    }
                }

                // Installs the loaded list only if no other caller set one meanwhile; otherwise
                // this copy is discarded.
                Interlocked.CompareExchange(ref _statisticsStates, loadedStatisticsStates, null);
            }

            _initialized = true;
            return _statisticsStates;
        }

        internal async Task ResetAsync()
        {
            try
            {
                await CacheService.Current.DeleteDataAsync(StatisticsStateKey);
                // Clearing the field forces InitializeAsync to reload from the just-cleared cache.
                _statisticsStates = null;
                await InitializeAsync();
            }
            catch (Exception e)
            {
                Logger.WriteLog("Reset Statistics Problem:" + e.ToString());
            }
        }

        private async Task SendStatisticsAsync(StatisticsInfo.Modules? newStatModule = null)
        {
            try
            {
                if (!_initialized)
                {
                    await InitializeAsync();
                }

                if (newStatModule != null && !CheckStatisticAlreadySent((StatisticsInfo.Modules)newStatModule))
                {
                    // Date is today's midnight: a record made at 15:00 counts as within one day
                    // until the next midnight, when it is exactly 1.0 days old.
                    var statistic = new Statistic()
                    {
                        Date = DateTime.Now.Date,
                        ModuleName = StatisticsInfo.ModuleKeysAssociations[(StatisticsInfo.Modules)newStatModule]
                    };
                    _statisticsStates.Add(new StatisticStateInfo { Statistic = statistic });
                }

                // Snapshot of every unsent record, so records from earlier failed posts are
                // retried along with the new one.
                var statisticsToSend = _statisticsStates.Where(statisticStateItem => statisticStateItem.Sent == false).ToList();

                if (statisticsToSend.Any())
                {
                    var statisticsPayload = new StatisticsPayload() { Token = App.AppContext.Token, Statistics = statisticsToSend.Select(statisticToSendItem => statisticToSendItem.Statistic).ToList() };

                    // Returning here skips saving, so new records stay only in memory.
                    if (!ServiceDescriptor.ADD_STATS.IsActivated())
                    {
                        return;
                    }

                    var result = await DependencyService.Get<HttpService>().Post<GenericResponse>(ServiceDescriptor.ADD_STATS, statisticsPayload);
                    // On a failed post, Sent stays false and the records go out again on the next
                    // call.
                    if (result != null && result.IsSuccessfull())
                    {
                        // Marks only the records that were in the payload as sent.
                        foreach (var statisticStateItem in statisticsToSend)
                        {
                            statisticStateItem.Sent = true;
                        }
                    }
                }

                // Saves whenever unsent records existed, even if the post failed, so they survive
                // a restart.
                await SaveStatisticStates(statisticsToSend.Any());
            }
            catch (Exception e)
            {
                Logger.WriteLog("Send Statistics Problem:" + e.ToString());
            }
        }

        private bool CheckStatisticAlreadySent(StatisticsInfo.Modules module)
        {
            // Matches on the mapped module name, limited to records dated today.
            var statistic = _statisticsStates.FirstOrDefault(statState => statState.Statistic.ModuleName == StatisticsInfo.ModuleKeysAssociations[module] && (DateTime.Now - statState.Statistic.Date).TotalDays < 1);
            if (statistic == null)
            {
                return false;
            }

            return (DateTime.Now - statistic.Statistic.Date).TotalDays < 1;
        }

        private async Task SaveStatisticStates(bool statisticSent)
        {
            // Sent records dated one day or more ago are no longer needed for the duplicate check;
            // yesterday's record checked today at 08:00 is 1.33 days old.
            var outDatedStatisticsToSend = _statisticsStates.Where(statisticStateItem => statisticStateItem.Sent && ((DateTime.Now - statisticStateItem.Statistic.Date).TotalDays >= 1)).ToList();
            _statisticsStates = new BlockingCollection<StatisticStateInfo>(new ConcurrentQueue<StatisticStateInfo>(_statisticsStates.Except(outDatedStatisticsToSend)));

            // The cache is written only after a send attempt or a prune, not on every call.
            if (statisticSent || outDatedStatisticsToSend.Any())
            {
                await CacheService.Current.AddDataAsync(StatisticsStateKey, _statisticsStates);
            }
        }
    }
}
