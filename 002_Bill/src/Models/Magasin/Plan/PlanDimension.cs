/*
 * Plan size, with LARGEUR and HAUTEUR mapped to the landscape width and height.
 */
namespace Bill.Models.Magasin.Plan
{
    using Newtonsoft.Json;

    public class PlanDimension
    {
        [JsonProperty("LARGEUR")]
        public float LandscapeWidth { get; set; }
        [JsonProperty("HAUTEUR")]
        public float LandscapeHeight { get; set; }
    }
}
