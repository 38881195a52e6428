/*
 * Identity fields for the PassJeunes flow. They are sent as the DONNEES object of
 * UpdateIdentityPassJeunesPayload. Besides the civility code, it carries the server's civility
 * label under CIVILITE_LIBELLE.
 */
using System;
using Bill.Extensions;
using Newtonsoft.Json;

namespace Bill.Models.Compte.PassJeunes
{
    public class PassJeunesIdentity
    {
        [JsonProperty(PropertyName = "DATE_NAISSANCE")]
        public DateTime? BirthDate { get; set; }

        [JsonProperty(PropertyName = "PRENOM")]
        public string FirstName { get; set; }

        [JsonProperty(PropertyName = "NOM")]
        public string LastName { get; set; }

        [JsonProperty("CIVILITE_CODE")]
        public string GenderCode { get; set; }

        [JsonProperty("CIVILITE_LIBELLE")]
        public string GenderLabel { get; set; }

        /// <summary>
        /// Empty string when no birth date is set; JsonIgnore keeps this display value out of the
        /// request.
        /// </summary>
        [JsonIgnore]
        public string BirthDateFormatted => BirthDate?.ToFormattedShortDate() ?? string.Empty;
    }
}
