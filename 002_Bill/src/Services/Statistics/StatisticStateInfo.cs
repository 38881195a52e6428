/*
 * Pairs one statistic record with a flag telling whether it was sent.
 */
using Bill.Models.Statistics;

namespace Bill.Services.Statistics
{
    public class StatisticStateInfo
    {
        public Statistic Statistic { get; set; }
        public bool Sent { get; set; }
    }
}
