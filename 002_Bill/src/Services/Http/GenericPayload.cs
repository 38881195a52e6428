/*
 * Base request payload that takes its token from the app context at construction and recomputes
 * its verification number on every read. Each read of VerificationNumber, including during JSON
 * serialization, stamps Date and DateRequest with the current time before hashing. DateRequest is
 * declared after it, so the serialized date matches the time inside the hash.
 */
using Newtonsoft.Json;
using System;
using Bill.Tools.Framework;

namespace Bill.Services.Http
{
    /// <summary>
    /// Classe Base à toutes les payload qui vont partir des clients mobiles à destination de l'API REST.
    /// </summary>
    public class GenericPayload
    {
        private const string DateFormatForSha = "yyyyMMddHHmmssfff";
        private const string DateFormatForPayload = "yyyy-MM-ddTHH:mm:ss.fffZ";

        [JsonProperty(PropertyName = "JETON")]
        public string Token { get; set; }

        [JsonProperty(PropertyName = "CRC")]
        public long CRC { get; set; }

        [JsonProperty(PropertyName = "TIMESTAMP_DONNEE")]
        public long? DataTimeStamp { get; set; }

        private string _verificationNumber;

        [JsonProperty(PropertyName = "NO_VERIFICATION")]
        public string VerificationNumber
        {
            get
            {
                // Values assigned through the setter are never returned, because the getter always
                // regenerates the value.
                return RefreshVerificationNumber();
            }
            set
            {
                _verificationNumber = value;
            }
        }

        [JsonProperty(PropertyName = "DATE_REQUETE")]
        public string DateRequest { get; set; }

        [JsonIgnore]
        public DateTime Date { get; set; }

        public GenericPayload()
        {
            Token = App.AppContext.Token;
            // The return value is discarded; this call only initializes Date and DateRequest.
            RefreshVerificationNumber();
        }

        private string RefreshVerificationNumber()
        {
            Date = DateTime.Now;
            DateRequest = Date.ToString(DateFormatForPayload);

            // The hash input is the time in yyyyMMddHHmmssfff form, prefixed by the fidelity card
            // number when one is set.
            var requestNumber = CryptoHelper.SHA512(string.IsNullOrEmpty(App.AppContext.FidelityCardNumber)
                ? Date.ToString(DateFormatForSha)
                : App.AppContext.FidelityCardNumber + Date.ToString(DateFormatForSha));

            return requestNumber;
        }
    }
}
