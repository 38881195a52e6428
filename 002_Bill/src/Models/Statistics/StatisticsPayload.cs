using System.Collections.Generic;
using Bill.Services.Http;
using Newtonsoft.Json;

namespace Bill.Models.Statistics
{
    public class StatisticsPayload : GenericPayload
    {
        [JsonProperty(PropertyName = "STATISTIQUES")]
        public List<Statistic> Statistics { get; set; }
    }
}
