/*
 * Titled landmark on a plan with a position and an optional icon.
 */
namespace Bill.Models.Magasin.Plan
{
    using Newtonsoft.Json; 

    public class PlanRepere
    {
        [JsonProperty("TITRE")]
        public string Title { get; set; }

        [JsonProperty("POSITION")]
        public PlanPosition Position { get; set; }
        [JsonProperty("ICONE")]
        public string Image { get; set; }

        /// <summary>
        /// False when the icon text is null, empty or only whitespace.
        /// </summary>
        public bool HasImage => !string.IsNullOrWhiteSpace(this.Image);
    }
}
