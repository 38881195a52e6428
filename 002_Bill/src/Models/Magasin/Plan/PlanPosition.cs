/*
 * Point on a plan, with X and Y read as landscape coordinates.
 */
namespace Bill.Models.Magasin.Plan
{
    using Newtonsoft.Json;
    public class PlanPosition
    {
        [JsonProperty("X")]
        public float LandscapeX { get; set; }

        [JsonProperty("Y")]
        public float LandscapeY { get; set; }
    }
}
