/*
 * Details of a special point: title, icon, position and floor, the floor here an integer unlike
 * the text label of PlanFloor.
 */
namespace Bill.Models.Magasin.Plan
{
    using Newtonsoft.Json;

    public class PlanSpecialPointInfos
    {
        [JsonProperty("TITRE")]
        public string Titre { get; set; }

        [JsonProperty("ICONE")]
        public string Image { get; set; }

        [JsonProperty("ETAGE")]
        public int Etage { get; set; }

        [JsonProperty("POSITION")]
        public PlanPosition Position { get; set; }
    }
}
