/*
 * A string key/value pair that Json.NET maps to and from the JSON names CLE and VALEUR.
 */
using Newtonsoft.Json;

namespace Bill.Models.Libelle
{
    public class Libelle
    {
        [JsonProperty( "CLE" )]
        public string Key { get; set; }

        [JsonProperty( "VALEUR" )]
        public string Value { get; set; }
    }
}
