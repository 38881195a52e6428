/*
 * Reply listing the special points of a plan, read from the POINTS key.
 */
namespace Bill.Models.Magasin.Plan
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    public class PlanSpecialPointsResponse
    {
        [JsonProperty("POINTS")]
        public List<PlanSpecialPoint> Items { get; set; }
    }
}
