/*
 * Store details read from upper-case JSON keys: identity, contact, location, opening hours,
 * concepts, social networks and partner apps. It implements IWithLocalization. The exceptional
 * hours are split into openings and closings by their IsFermetureExceptionnel flag, and the
 * address parts are joined into one display line.
 */
namespace Bill.Models.Magasin
{
    using System.Collections.Generic;
    using System.Linq;
    using Bill.Models.Partenaire;
    using Newtonsoft.Json;

    public class Magasin : IWithLocalization
    {
        [JsonProperty(PropertyName = "NO_MAGASIN")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "NO_MAGASIN_REFERENCE")]
        public string MagasinRef { get; set; }

        [JsonProperty(PropertyName = "URL_IMAGE")]
        public string UrlImage { get; set; }

        [JsonProperty(PropertyName = "NOM_MAGASIN")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "EXCEP_A_DU_CONTENU")]
        public bool HasException { get; set; }

        [JsonProperty(PropertyName = "EXCEP_TEXTE")]
        public string ExceptionText { get; set; }

        [JsonProperty(PropertyName = "EXCEP_HORAIRES")]
        public string ExceptionHoraire { get; set; }

        [JsonProperty(PropertyName = "TELEPHONE")]
        public string Phone { get; set; }

        [JsonProperty(PropertyName = "FAX")]
        public string Fax { get; set; }

        [JsonProperty(PropertyName = "LONGITUDE")]
        public double Longitude { get; set; }

        [JsonProperty(PropertyName = "LATITUDE")]
        public double Latitude { get; set; }

        [JsonProperty(PropertyName = "ADRESSE")]
        public string Address { get; set; }

        [JsonProperty(PropertyName = "VILLE")]
        public string City { get; set; }

        [JsonProperty(PropertyName = "CODE_POSTAL")]
        public string ZipCode { get; set; }

        [JsonProperty(PropertyName = "HORAIRES")]
        public List<Horaire> Horaires { get; set; }

        /// <summary>
        /// The constructor starts this as an empty list, but deserialization replaces it and sets
        /// null if the JSON holds an explicit null.
        /// </summary>
        [JsonProperty(PropertyName = "HORAIRES_EXCEPTIONNELS")]
        public List<Horaire> HorairesExceptionnels { get; set; }

        /// <summary>
        /// Rebuilt on each read: keeps the entries of HorairesExceptionnels whose
        /// IsFermetureExceptionnel is false, and returns an empty list when the source is null, so
        /// callers never get null.
        /// </summary>
        public List<Horaire> OuvertureExceptionnels => this.HorairesExceptionnels?.Where(horaire => !horaire.IsFermetureExceptionnel).ToList() ?? new List<Horaire>();
        /// <summary>
        /// Counterpart keeping only closings; with three exceptional entries of which one is a
        /// closing, this yields one entry and the openings list yields two.
        /// </summary>
        public List<Horaire> FermetureExceptionnels => this.HorairesExceptionnels?.Where(horaire => horaire.IsFermetureExceptionnel).ToList() ?? new List<Horaire>();

        /// <summary>
        /// Each check runs the filter again, so the list is rebuilt on every call.
        /// </summary>
        public bool HasOuvertureExceptionnel => this.OuvertureExceptionnels.Any();
        public bool HasFermetureExceptionnels => this.FermetureExceptionnels.Any();

        [JsonProperty(PropertyName = "CONCEPTS")]
        public List<Concept> Concepts { get; set; }

        [JsonProperty(PropertyName = "RESEAUX_SOCIAUX")]
        public List<SocialNetwork> ReseauxSociaux { get; set; }

        [JsonProperty(PropertyName = "APPLICATIONS_PARTENAIRES")]
        public List<Partenaire> Applications { get; set; }

        /// <summary>
        /// Formats as Address, ZipCode City; a null part becomes empty text because string
        /// concatenation treats null as empty.
        /// </summary>
        public string AddressToDisplay => Address + ", " + ZipCode + " " + City;

        public Magasin()
        {
            this.HorairesExceptionnels = new List<Horaire>();
        }
    }
}
