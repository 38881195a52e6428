/*
 * Request body for creating a card. It adds identity, address, contact, secret code and opt-in
 * fields to GenericPayload. Several keys are the same ones AccountPersonalData reads, but the
 * property names differ: HouseNumber goes under ADRESSE_NUMERO, and PhoneNumber under
 * TELEPHONE_PORTABLE. The opt-ins use OPTIN_* keys rather than the CST* keys of the account data.
 */
using Bill.Services.Http;
using Newtonsoft.Json;
using System;

namespace Bill.Models.Compte
{
    public class CreationCardPayload : GenericPayload
    {
        [JsonProperty("CIVILITE_CODE")]
        public string CiviliteCode { get; set; }

        [JsonProperty("NOM")]
        public string LastName { get; set; }

        [JsonProperty("PRENOM")]
        public string FirstName { get; set; }

        /// <summary>
        /// Nullable, so the birth date can be left unset.
        /// </summary>
        [JsonProperty("DATE_NAISSANCE")]
        public DateTime? BirthDate { get; set; }

        [JsonProperty("ADRESSE_NUMERO")]
        public string HouseNumber { get; set; }

        [JsonProperty("ADRESSE")]
        public string Street { get; set; }

        [JsonProperty("CODE_POSTAL")]
        public string CodePostal { get; set; }

        [JsonProperty("VILLE")]
        public string City { get; set; }

        /// <summary>
        /// Goes under the same landline key that AccountPersonalData.PhoneNumber reads.
        /// </summary>
        [JsonProperty("TELEPHONE_FIXE")]
        public string HomePhoneNumber { get; set; }
        [JsonProperty("TELEPHONE_PORTABLE")]
        public string PhoneNumber { get; set; }
        [JsonProperty("EMAIL")]
        public string Email { get; set; }
        [JsonProperty("CODE_SECRET")]
        public string SecretCode { get; set; }

        /// <summary>
        /// The four opt-in flags are sent as false unless set.
        /// </summary>
        [JsonProperty("OPTIN_MAIL")]
        public bool IsOptinMailActive { get; set; }
        [JsonProperty("OPTIN_SMS")]
        public bool IsOptinSmsActive { get; set; }

        [JsonProperty("OPTIN_PROFILAGE")]
        public bool IsOptinComActive { get; set; }

        [JsonProperty("OPTIN_TICKET_DEMAT")]
        public bool IsOptinTicketDematActive { get; set; }
    }
}
