/*
 * Fuel information block holding a subtitle text and the list of fuels from the JSON.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Bill.Extensions;

namespace Bill.Models.Magasin
{
    public class InfoCarburants
    {
        [JsonProperty(PropertyName = "SOUS_TITRE_RELEVE")]
        public string Infos { get; set; }

        [JsonProperty(PropertyName = "CARBURANTS")]
        public List<Carburant> Carburants { get; set; }
    }
}
