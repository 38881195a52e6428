/*
 * Builds the body of the authentication request. The only way to get one is the async Create
 * factory, because the constructor is private. Create copies device facts from the device info
 * service, then awaits one referential for each service descriptor and stores them in a
 * ReferentialList. Create does not fill MagasinId or FidelityCardNumber, so a caller that needs
 * them must set them afterwards.
 */
using Bill.Models.Referentials;
using Bill.Models.Services;
using Bill.Services;
using Bill.Services.DeviceInfo;
using Bill.Services.Http;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Bill.Models.Authentication
{
    /// <summary>
    /// Opt-in serialization writes only members that carry JsonProperty, so a helper property added
    /// without the attribute stays out of the JSON.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AuthenticationPayload : GenericPayload
    {
        [JsonProperty(PropertyName = "NO_MACHINE")]
        public string MacId { get; set; }
        [JsonProperty(PropertyName = "CODE_SYSTEME")]
        public string OSCode { get; set; }
        [JsonProperty(PropertyName = "CODE_MODELE")]
        public string PhoneModel { get; set; }
        [JsonProperty(PropertyName = "NO_VERSION_SYSTEME")]
        public string OSVersion { get; set; }
        [JsonProperty(PropertyName = "NO_VERSION_CLIENT")]
        public string AppVersion { get; set; }
        [JsonProperty(PropertyName = "NO_MAGASIN")]
        public string MagasinId { get; set; }
        [JsonProperty(PropertyName = "NO_CARTE_FIDELITE")]
        public string FidelityCardNumber { get; set; }
        [JsonProperty(PropertyName = "LISTE_REFERENTIEL")]
        public ReferentialList Referentials { get; set; }

        /// <summary>
        /// The constructor is private so that every payload comes from Create, which fills the
        /// device and referential fields.
        /// </summary>
        private AuthenticationPayload() { }

        /// <summary>
        /// The five referentials are awaited one after another, not in parallel, so the total wait
        /// is the sum of the five Referential.Create calls.
        /// </summary>
        public static async Task<AuthenticationPayload> Create(DeviceInfoService deviceInfo, bool updateReferentials) {
            AuthenticationPayload payload = new AuthenticationPayload();
            payload.MacId = deviceInfo.GetDeviceId();
            payload.OSCode = deviceInfo.GetOSCode();
            payload.PhoneModel = deviceInfo.GetPhoneModel();
            payload.OSVersion = deviceInfo.GetOSVersion();
            payload.AppVersion = deviceInfo.GetAppVersion();

            var authenticatedCRCCacheService = DependencyService.Get<CRCCacheService>();
            payload.Referentials = new ReferentialList();
            payload.Referentials.Services = await Referential.Create(ServiceDescriptor.LISTE_SERVICES, updateReferentials);
            payload.Referentials.MonMagasin = await Referential.Create(ServiceDescriptor.MON_MAGASIN, updateReferentials);
            payload.Referentials.Fidelity = await Referential.Create(ServiceDescriptor.MON_COMPTE_INFORMATIONS, updateReferentials);
            payload.Referentials.Documents = await Referential.Create(ServiceDescriptor.LISTE_DOCUMENTS, updateReferentials);
            // The server version referential is always created with true, whatever
            // updateReferentials says; the other four receive the caller's flag.
            payload.Referentials.VersionServeur = await Referential.Create(ServiceDescriptor.GET_VERSION_SERVEUR, true);

            return payload;
        }
    }
}
