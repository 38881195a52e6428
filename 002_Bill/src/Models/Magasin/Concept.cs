/*
 * Store concept as returned in JSON, covering identity, contact details, coordinates, regular and
 * exceptional opening hours, and an optional exception notice. Two computed read-only properties
 * give the UI a display name and a two-line address, and neither one is serialized.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Bill.Extensions;
using Xamarin.Forms;
using System.Timers;

namespace Bill.Models.Magasin
{
    public class Concept : IWithLocalization
    {
        [JsonProperty(PropertyName = "URL_PHOTO")]
        public string UrlPhoto { get; set; }

        [JsonProperty(PropertyName = "URL_LOGO")]
        public string UrlLogo { get; set; }

        [JsonProperty(PropertyName = "ID_CONCEPT_MAGASIN")]
        public string IdConcept { get; set; }

        [JsonProperty(PropertyName = "LIBELLE")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "LIBELLE_PERSONNALISE")]
        public string CustomizedName { get; set; }

        [JsonProperty(PropertyName = "TELEPHONE")]
        public string Phone { get; set; }

        [JsonProperty(PropertyName = "ADRESSE")]
        public string Address { get; set; }

        [JsonProperty(PropertyName = "VILLE")]
        public string City { get; set; }

        [JsonProperty(PropertyName = "CODE_POSTAL")]
        public string ZipCode { get; set; }

        /// <summary>
        /// Weekly opening hours; the Order of each Horaire ties it to a weekday for IsToday.
        /// </summary>
        [JsonProperty(PropertyName = "HORAIRES")]
        public List<Horaire> Horaires { get; set; }

        [JsonProperty(PropertyName = "HORAIRES_EXCEPTIONNELS")]
        public List<Horaire> HorairesExceptionnels { get; set; }

        /// <summary>
        /// Flag taken from the JSON that tells whether the exception text and hours have content;
        /// it is not derived from those fields.
        /// </summary>
        [JsonProperty(PropertyName = "EXCEP_A_DU_CONTENU")]
        public bool HasException { get; set; }

        [JsonProperty(PropertyName = "EXCEP_TEXTE")]
        public string ExceptionText { get; set; }

        [JsonProperty(PropertyName = "EXCEP_HORAIRES")]
        public string ExceptionHoraire { get; set; }

        [JsonProperty(PropertyName = "LONGITUDE")]
        public double Longitude { get; set; }

        [JsonProperty(PropertyName = "LATITUDE")]
        public double Latitude { get; set; }

        #region display values

        [JsonIgnore]
        public string DisplayedName
        {
            get
            {
                // Uses CustomizedName first, falls back to Name, and returns an empty string when
                // both are null or whitespace.
                return string.IsNullOrWhiteSpace(CustomizedName) ? (string.IsNullOrWhiteSpace(Name) ? string.Empty : Name) : CustomizedName;
            }
        }

        /// <summary>
        /// Puts the address on the first line, then the zip code and city separated by a space;
        /// null parts concatenate as empty strings.
        /// </summary>
        [JsonIgnore]
        public string AddressToDisplay => Address + "\n" + ZipCode + " " + City;

        #endregion
    }
}
