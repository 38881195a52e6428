/*
 * Maps a GeoJSON-style address search response. GeoPostalResponse holds a features list, each
 * Feature wraps its properties object, and GeoPostalPoint reads the lower-case id, label,
 * housenumber, postcode, city, street, type and name fields as strings. A key absent from a
 * feature leaves that property null.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Bill.Models.CreationFid
{
    public class GeoPostalPoint
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("label")]
        public string Label { get; set; }

        [JsonProperty("housenumber")]
        public string Housenumber { get; set; }

        [JsonProperty("postcode")]
        public string Postcode { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("street")]
        public string Street { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }

    public class GeoPostalResponse
    {
        [JsonProperty("features")]
        public List<Feature> Features { get; set; }

        public class Feature
        {
            [JsonProperty("properties")]
            public GeoPostalPoint Properties { get; set; }
        }
    }
}
