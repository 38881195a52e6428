/*
 * Holds a customer's personal account data, read by Newtonsoft.Json from upper-case keys. Editable
 * properties raise PropertyChanged so bound views can refresh. Each editable setter stores into
 * its backing field and notifies only when the value really changes. The setters of CountryCode,
 * GenderCode, AddressNumber and Address also notify the read-only properties built from them.
 * CountryCodeReading and GenderCodeReading get their labels from AccountPersonalDataReferentials.
 * Loyalty balances, opt-in flags and the generosity list are plain auto-properties that raise no
 * notifications. ModifyAccountPersonalDataPayload copies part of these fields back out for an
 * update request.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Bill.Data;
using Bill.Extensions;
using Newtonsoft.Json;
using static Bill.App;

namespace Bill.Models.Compte
{
    public class AccountPersonalData : INotifyPropertyChanged
    {
        #region Backing fields

        /// <summary>
        /// Backing fields for the notifying properties; they are set only through the property
        /// setters, so every change goes through the equality check and the notification.
        /// </summary>
        private string _firstName;
        private string _lastName;
        private System.DateTime? _birthDate;
        private string _email;
        private string _postalCode;
        private string _phoneNumber;
        private string _phoneNumberCellular;
        private string _addressNumber;
        private string _address;
        private string _addressExtraInformations;
        private string _city;
        private string _countryCode;
        private string _genderCode;

        #endregion

        #region Properties

        [JsonProperty("PRENOM")]
        public string FirstName
        {
            get
            {
                return _firstName;
            }
            set
            {
                // String comparison here is by value, so assigning an equal string raises no
                // event; null and empty count as different values.
                if (_firstName != value)
                {
                    _firstName = value;
                    OnPropertyChanged(nameof(FirstName));
                }
            }
        }

        [JsonProperty("NOM")]
        public string LastName
        {
            get
            {
                return _lastName;
            }
            set
            {
                if (_lastName != value)
                {
                    _lastName = value;
                    OnPropertyChanged(nameof(LastName));
                }
            }
        }

        [JsonProperty("DATE_NAISSANCE")]
        public System.DateTime? BirthDate
        {
            get
            {
                return _birthDate;
            }
            set
            {
                // Nullable comparison treats null and any date as different, so clearing a set
                // birth date still notifies.
                if (_birthDate != value)
                {
                    _birthDate = value;
                    OnPropertyChanged(nameof(BirthDate));
                }
            }
        }

        [JsonProperty("EMAIL")]
        public string Email
        {
            get
            {
                return _email;
            }
            set
            {
                if (_email != value)
                {
                    _email = value;
                    OnPropertyChanged(nameof(Email));
                }
            }
        }

        [JsonProperty("TELEPHONE_PORTABLE")]
        public string PhoneNumberCellular
        {
            get
            {
                return _phoneNumberCellular;
            }
            set
            {
                if (_phoneNumberCellular != value)
                {
                    _phoneNumberCellular = value;
                    OnPropertyChanged(nameof(PhoneNumberCellular));
                }
            }
        }

        [JsonProperty("CODE_POSTAL")]
        public string PostalCode
        {
            get
            {
                return _postalCode;
            }
            set
            {
                if (_postalCode != value)
                {
                    _postalCode = value;
                    OnPropertyChanged(nameof(PostalCode));
                }
            }
        }

        [JsonProperty("TELEPHONE_FIXE")]
        public string PhoneNumber
        {
            get
            {
                return _phoneNumber;
            }
            set
            {
                if (_phoneNumber != value)
                {
                    _phoneNumber = value;
                    OnPropertyChanged(nameof(PhoneNumber));
                }
            }
        }

        [JsonProperty("PAYS_CODE")]
        public string CountryCode
        {
            get
            {
                return _countryCode;
            }
            set
            {
                if (_countryCode != value)
                {
                    _countryCode = value;
                    OnPropertyChanged(nameof(CountryCode));
                    // CountryCodeReading has no setter of its own, so this is the only place its
                    // change is announced; without it a bound country label would keep the old
                    // name.
                    OnPropertyChanged(nameof(CountryCodeReading));
                }
            }
        }

        public string CountryCodeReading
        {
            get
            {
                // Null, empty or whitespace codes give an empty label and skip the lookup.
                if (string.IsNullOrWhiteSpace(CountryCode))
                {
                    return string.Empty;
                }

                // The dictionary indexer throws KeyNotFoundException for a code missing from the
                // table. Lookup is case-sensitive: "FR" gives "FRANCE", while "fr" or "US" throws.
                return AccountPersonalDataReferentials.Countries[CountryCode];
            }
        }

        [JsonProperty("CIVILITE_CODE")]
        public string GenderCode
        {
            get
            {
                return _genderCode;
            }
            set
            {
                if (_genderCode != value)
                {
                    _genderCode = value;
                    OnPropertyChanged(nameof(GenderCode));
                    // Keeps a bound civility label in step with the code, as for the country.
                    OnPropertyChanged(nameof(GenderCodeReading));
                }
            }
        }

        public string GenderCodeReading
        {
            get
            {
                if (string.IsNullOrWhiteSpace(GenderCode))
                {
                    return string.Empty;
                }

                // Same lookup rule as the country: "3" gives "M.", while any code outside "1" to
                // "3" throws.
                return AccountPersonalDataReferentials.Genders[GenderCode];
            }
        }

        [JsonProperty("ADRESSE_NUMERO")]
        public string AddressNumber
        {
            get
            {
                return _addressNumber;
            }
            set
            {
                if (_addressNumber != value)
                {
                    _addressNumber = value;
                    OnPropertyChanged(nameof(AddressNumber));
                    // CompleteAddress is built from both number and street, so either setter must
                    // announce it.
                    OnPropertyChanged(nameof(CompleteAddress));
                }
            }
        }

        [JsonProperty("ADRESSE")]
        public string Address
        {
            get
            {
                return _address;
            }
            set
            {
                if (_address != value)
                {
                    _address = value;
                    OnPropertyChanged(nameof(Address));
                    OnPropertyChanged(nameof(CompleteAddress));
                }
            }
        }

        /// <summary>
        /// Concatenation turns null into an empty string: number "12" and street "rue X" give "12
        /// rue X", and a null number gives " rue X" with a leading space.
        /// </summary>
        public string CompleteAddress => AddressNumber + " " + Address;

        [JsonProperty("ADRESSE_COMPLEMENT")]
        public string AddressExtraInformations
        {
            get
            {
                return _addressExtraInformations;
            }
            set
            {
                if (_addressExtraInformations != value)
                {
                    _addressExtraInformations = value;
                    OnPropertyChanged(nameof(AddressExtraInformations));
                }
            }
        }

        [JsonProperty("VILLE")]
        public string City
        {
            get
            {
                return _city;
            }
            set
            {
                if (_city != value)
                {
                    _city = value;
                    OnPropertyChanged(nameof(City));
                }
            }
        }

        /// <summary>
        /// The properties from here on are auto-properties without notification; views bound to
        /// them do not update if they are reassigned after binding.
        /// </summary>
        [JsonProperty("SOLDE_CARTE_FIDELITE")]
        public string FidelityCardAmount { get; set; }

        /// <summary>
        /// Numeric balance, kept alongside the string balance above; it stays 0 when the key is
        /// absent.
        /// </summary>
        [JsonProperty("SOLDE_CARTE_FIDELITE_NUMERIQUE")]
        public decimal FidelityAmountDigital { get; set; }

        [JsonProperty("LABEL_SOLDE_CARTE_FIDELITE")]
        public string FidelityCardAmountLabel { get; set; }

        [JsonProperty("LABEL_SOLDE_CARTE_FIDELITE_HL")]
        public string FidelityCardAmountOfflineLabel { get; set; }

        [JsonProperty("AFFICHER_COMPTEUR_DE_POINTS")]
        public bool DisplayFidelityCardPoints { get; set; }

        /// <summary>
        /// Null when COMPTEUR_DE_POINTS is missing from the JSON.
        /// </summary>
        [JsonProperty("COMPTEUR_DE_POINTS")]
        public List<string> FidelityCardPoints { get; set; }

        /// <summary>
        /// Each opt-in value is paired with a separate *_DISPO flag read from its own key; both
        /// default to false when absent.
        /// </summary>
        [JsonProperty("CSTSMS")]
        public bool OptinSms { get; set; }

        [JsonProperty("CSTSMS_DISPO")]
        public bool OptinSmsDispo { get; set; }

        [JsonProperty("CSTMAIL")]
        public bool OptinMail { get; set; }

        [JsonProperty("CSTMAIL_DISPO")]
        public bool OptinMailDispo { get; set; }

        [JsonProperty("CSTPRF")]
        public bool OptinCom { get; set; }

        [JsonProperty("EST_TICKET_DEMAT")]
        public bool IsTicketDematActivated { get; set; }

        [JsonProperty("EST_TICKET_DEMAT_DISPO")]
        public bool IsTicketDematDispo { get; set; }

        /// <summary>
        /// Newtonsoft maps the integer in the JSON onto the enum's underlying value, so 0, 1 and 2
        /// give the three members below.
        /// </summary>
        [JsonProperty("STATUT_CLUB_JEUNE")]
        public PassJeunesStatus CurrentPassJeunesStatus { get; set; }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the caller's name only when no argument is passed. The setters
        /// pass nameof explicitly, which they must do when they notify a property other than
        /// themselves.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            // The null-conditional call skips raising when no handler is attached.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Generosity

        [JsonProperty("ANNEE_COURANTE")]
        public int CurrentYear { get; set; }

        /// <summary>
        /// Formats CurrentYear into a resource template; CurrentYear is 0 when ANNEE_COURANTE is
        /// absent.
        /// </summary>
        public string SinceAdvantage => string.Format(TextResources.Compte_Generosite_Date, CurrentYear);

        [JsonProperty("GENEROSITE")]
        public List<Advantage> Advantages { get; set; }

        /// <summary>
        /// The total is the single entry whose type is 0. Single throws when there is no such entry
        /// or more than one, and the expression throws when Advantages is null.
        /// </summary>
        public Advantage TotalAdvantage => Advantages.Single(j => j.IdValue == 0);

        public List<Advantage> DetailsAdvantages
        {
            get
            {
                // Last throws on an empty list. The flag is put on the last element of the whole
                // list, so it reaches the returned details only when that element is not the
                // type-0 total.
                Advantages.Last().IsLast = true;
                return Advantages.Where(j => j.IdValue != 0).ToList();
            }
        }

        /// <summary>
        /// Needs the total plus at least one detail: a list holding only the total gives false, so
        /// the details view is not shown.
        /// </summary>
        public bool GotAdvantages => (Advantages != null) && (Advantages.Count > 1);

        [JsonProperty("SOLDE_TEL_BONUS_MOIS")]
        public string TELBonusValue { get; set; }

        [JsonProperty("DATE_SOLDE_TEL_BONUS_MOIS")]
        public System.DateTime? TELBonusDate { get; set; }

        /// <summary>
        /// Null when no date was received.
        /// </summary>
        public string TELBonusDateFormatted => TELBonusDate?.ToFormattedDate(true, false);

        /// <summary>
        /// Requires both a date and a non-empty value; either one alone gives false.
        /// </summary>
        public bool GotTELBonus => TELBonusDate != null && !string.IsNullOrEmpty(TELBonusValue);

        #endregion

        #region Nested types

        /// <summary>
        /// Member values match the integer codes received under STATUT_CLUB_JEUNE.
        /// </summary>
        public enum PassJeunesStatus
        {
            NotEligible = 0,
            Eligible = 1,
            Enrolled = 2
        }

        #endregion
    }
}
