using System;
using Newtonsoft.Json;

namespace Bill.Models.Statistics
{
    /// <summary>
    /// One visit of a module on one day, as sent to the statistics service.
    /// </summary>
    public class Statistic
    {
        [JsonProperty(PropertyName = "DATE")]
        public DateTime Date { get; set; }

        [JsonProperty(PropertyName = "MODULE")]
        public string ModuleName { get; set; }
    }
}
