using System;

namespace Bill.Models.Statistics
{
    /// <summary>
    /// One visit of a module on one day, as sent to the statistics service.
    /// </summary>
    public class Statistic
    {
        public DateTime Date { get; set; }

        public string ModuleName { get; set; }
    }
}
