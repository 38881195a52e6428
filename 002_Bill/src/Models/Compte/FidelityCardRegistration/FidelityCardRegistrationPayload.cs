/*
 * A builder that holds a card number and password and produces one of two request payloads. Each
 * Create method replaces the single current payload. AddPCEParameters then adds email and opt-ins,
 * but only to a registration payload. CreateHash must run last, because it signs whichever payload
 * is current using that payload's creation time.
 */
using System;
using Bill.Core;
using Bill.Models.PCE;
using Bill.Models.Referentials;
using Bill.Services.Http;
using Bill.Tools.Framework;
using Newtonsoft.Json;

namespace Bill.Models.Compte.FidelityCardRegistration
{
    public class FidelityCardRegistrationBuilder
    {
        private readonly string _fidelityCardNumber;
        private readonly string _fidelityCardPassword;

        /// <summary>
        /// Every Create method overwrites this field, so CreateHash and AddPCEParameters always act
        /// on the most recently created payload.
        /// </summary>
        private FidelityCardRegistrationPayloadBase _fidelityCardRegistrationPayload;

        public FidelityCardRegistrationBuilder(string fidelityCardNumber, string fidelityCardPassword) {
            _fidelityCardNumber = fidelityCardNumber;
            _fidelityCardPassword = fidelityCardPassword;
        }

        public FidelityCardRegistrationPayload CreateRegistrationPayload() {
            var referentialList = new ReferentialList() {
                Fidelity = Referential.CreateForInitialization()
            };

            // The token is read from App.AppContext when the payload is created, not when it is
            // sent.
            _fidelityCardRegistrationPayload = new FidelityCardRegistrationPayload() {
                FidelityCardNumber = _fidelityCardNumber,
                Token = App.AppContext.Token,
                Referentials = referentialList
            };

            return (FidelityCardRegistrationPayload)_fidelityCardRegistrationPayload;
        }

        public void AddPCEParameters(string email, bool optinSms, bool optinMail, bool optinCom) {
            // With no payload created yet, the field is null, so the type test fails and this also
            // throws InvalidOperationException.
            if (_fidelityCardRegistrationPayload is FidelityCardRegistrationPayload fidelityCardRegistrationPayload) {
                fidelityCardRegistrationPayload.Email = email;
                fidelityCardRegistrationPayload.OptinPreferences = new Optins() {
                    OptinSms = optinSms,
                    OptinMail = optinMail,
                    OptinCom = optinCom
                };
            } else {
                throw new InvalidOperationException("Cannot add PCE Parameters to a payload that is not of type FidelityCardRegistrationPayload ");
            }
            
        }
        
        public FidelityPasswordVerificationPayload CreatePaiementMobileRegistrationPayload() {
            _fidelityCardRegistrationPayload = new FidelityPasswordVerificationPayload() {
                FidelityCardNumber = _fidelityCardNumber,
                Token = App.AppContext.Token,
                GeneratePaiementMobileToken = true
            };

            return (FidelityPasswordVerificationPayload)_fidelityCardRegistrationPayload;
        }

        public Action<GenericPayload, string> CreateHashAction {
            get {
                // The hash is built from and written to the builder's current payload. Calling it
                // before any Create method throws NullReferenceException.
                return (genericPayload, token) => {
                    Logger.WriteLog($"FidelityCardNumber={_fidelityCardNumber}");
                    // SHA-512 runs over the card number, then the password, then the payload's UTC
                    // creation time as yyyyMMddHHmmssfff. Example: a time part of 14:05:09.123
                    // adds 140509123 after the eight date digits.
                    string hash = CryptoHelper.SHA512(_fidelityCardNumber + _fidelityCardPassword + _fidelityCardRegistrationPayload.DateGenerated.ToString(format: "yyyyMMddHHmmssfff"));

                    _fidelityCardRegistrationPayload.Hash = hash;
                };
            }
        }


        public void CreateHash() {
            CreateHashAction.Invoke(_fidelityCardRegistrationPayload, App.AppContext.Token);
        }
    }


    /// <summary>
    /// A registration payload adds the referential list, the email and the opt-ins to the base card
    /// number, hash and date.
    /// </summary>
    public class FidelityCardRegistrationPayload : FidelityCardRegistrationPayloadBase
    {
        [JsonProperty(PropertyName = "LISTE_REFERENTIEL")]
        public ReferentialList Referentials { get; set; }
        [JsonProperty(PropertyName = "EMAIL")]
        public string Email { get; set; }
        [JsonProperty(PropertyName = "OPTINS")]
        public Optins OptinPreferences { get; set; }
    }
}
