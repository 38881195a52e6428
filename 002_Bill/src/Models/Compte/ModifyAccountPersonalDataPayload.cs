/*
 * Request body for updating personal data. The constructor copies contact, address, country and
 * civility fields from an AccountPersonalData. Names, birth date, loyalty data and opt-in flags
 * are not copied, so this request does not send them. The keys match the ones AccountPersonalData
 * reads, so values go out under the names they came in with.
 */
using Bill.Services.Http;
using Newtonsoft.Json;

namespace Bill.Models.Compte
{
    public class ModifyAccountPersonalDataPayload : GenericPayload
    {
        [JsonProperty("EMAIL")]
        public string Email { get; set; }

        [JsonProperty("TELEPHONE_PORTABLE")]
        public string PhoneNumberCellular { get; set; }

        [JsonProperty("CODE_POSTAL")]
        public string PostalCode { get; set; }

        [JsonProperty("TELEPHONE_FIXE")]
        public string PhoneNumber { get; set; }

        [JsonProperty("PAYS_CODE")]
        public string CountryCode { get; set; }

        [JsonProperty("CIVILITE_CODE")]
        public string GenderCode { get; set; }

        [JsonProperty("ADRESSE_NUMERO")]
        public string AddressNumber { get; set; }

        [JsonProperty("ADRESSE")]
        public string Address { get; set; }

        [JsonProperty("ADRESSE_COMPLEMENT")]
        public string AddressExtraInformations { get; set; }

        [JsonProperty("VILLE")]
        public string City { get; set; }

        /// <summary>
        /// A null argument throws at the first property read.
        /// </summary>
        public ModifyAccountPersonalDataPayload(AccountPersonalData accountPersonalData)
        {
            // Values are copied at construction; later edits to the source object are not
            // reflected in this payload.
            Email = accountPersonalData.Email;
            PhoneNumberCellular = accountPersonalData.PhoneNumberCellular;
            PostalCode = accountPersonalData.PostalCode;
            PhoneNumber = accountPersonalData.PhoneNumber;
            CountryCode = accountPersonalData.CountryCode;
            GenderCode = accountPersonalData.GenderCode;

            // Address fields are copied one by one; the derived CompleteAddress is not sent.
            AddressNumber = accountPersonalData.AddressNumber;
            Address = accountPersonalData.Address;
            AddressExtraInformations = accountPersonalData.AddressExtraInformations;
            City = accountPersonalData.City;
        }
    }
}
