/*
 * Plan image at one zoom level, with separate horizontal and vertical image strings and a version
 * number kept as text.
 */
namespace Bill.Models.Magasin.Plan
{
    using Newtonsoft.Json;

    public class PlanImage
    {
        [JsonProperty("ZOOM")]
        public float Zoom { get; set; }
        [JsonProperty("IMG_H")]
        public string HorizontalImage { get; set; }
        [JsonProperty("IMG_V")]
        public string VerticalImage { get; set; }
        [JsonProperty("NO_VERSION")]
        public string NoVersion { get; set; }
    }
}
