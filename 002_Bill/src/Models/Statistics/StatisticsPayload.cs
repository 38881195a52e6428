/*
 * Statistics request envelope carrying the module visits to record.
 */
using System.Collections.Generic;
using Bill.Services.Http;

namespace Bill.Models.Statistics
{
    public class StatisticsPayload : GenericPayload
    {
        public List<Statistic> Statistics { get; set; }
    }
}
