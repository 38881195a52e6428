/*
 * Store search hit with name, coordinates and address, plus display strings and distances in
 * kilometers from Location.CalculateDistance. Distance is a plain settable value, formatted with
 * French culture, and is separate from the two computed distances.
 */
namespace Bill.Models.Magasin
{
    using System;
    using Xamarin.Essentials;
    using Newtonsoft.Json;
    using System.Globalization;
    using Location = Xamarin.Essentials.Location;

    public class MagasinSearchResult
    {
        [JsonProperty(PropertyName = "NO_MAGASIN")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "NOM_MAGASIN")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "LATITUDE")]
        public double Latitude { get; set; }

        [JsonProperty(PropertyName = "LONGITUDE")]
        public double Longitude { get; set; }

        [JsonProperty(PropertyName = "ADRESSE")]
        public string Adress { get; set; }

        /// <summary>
        /// The JSON key here is Ville in mixed case, unlike the upper-case keys around it.
        /// </summary>
        [JsonProperty(PropertyName = "Ville")]
        public string City { get; set; }

        [JsonProperty(PropertyName = "CODE_POSTAL")]
        public string ZipCode { get; set; }

        public string ZipAndCity => (ZipCode + " " + City).Trim();

        public string CompleteAddress => Adress + "\n" + ZipAndCity;

        /// <summary>
        /// Shows only the city when name and city match ignoring case, otherwise City - Name; a
        /// null Name or City throws on ToLower.
        /// </summary>
        public string DisplayName => Name.ToLower().Equals(City.ToLower()) ? City : (City + " - " + Name);

        [JsonProperty(PropertyName = "DEPARTEMENT")]
        public string Departement { get; set; }

        public bool DisplayDistance { get; set; }

        /// <summary>
        /// Returns 0 when App.AppContext has no current store.
        /// </summary>
        public double DistanceFromCurrentMagasin => App.AppContext.CurrentMagasin != null ? Location.CalculateDistance(App.AppContext.CurrentMagasin.Latitude, App.AppContext.CurrentMagasin.Longitude, Latitude, Longitude, DistanceUnits.Kilometers) : 0;

        public double Distance { get; set; }
        /// <summary>
        /// Two decimals with a comma separator, so 3.456 gives 3,46 km.
        /// </summary>
        public string DistanceFormat => string.Format(CultureInfo.GetCultureInfo("fr-FR"), "{0:0.00} km", Distance);

        public double DistanceFromPosition(double latitude, double longitude)
        {
            return Location.CalculateDistance(latitude, longitude, Latitude, Longitude, DistanceUnits.Kilometers);
        }
    }
}
