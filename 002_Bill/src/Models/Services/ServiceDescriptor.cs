/*
 * Names each back-end service once, as a shared static instance, and maps it through a static
 * dictionary built from the service list to its URL and active flag. A request starts from a
 * descriptor. GetRequestUrl finds the address, loading the list from the cache the first time it
 * is needed. GetRequestPayload then stamps the payload with the CRC and timestamp cached for that
 * descriptor. Descriptors built from a static one carry their own payload and an optional key;
 * they share the root's list entry but get their own cache blob names. IsActivated reads only a
 * list already loaded, so it answers false until SetBaseUrls or a GetRequestUrl call has filled
 * it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Bill.Services;
using Bill.Services.Http;
using Xamarin.Forms;

namespace Bill.Models.Services
{
    /// <summary>
    /// One service of the back end, named by its code in the service list (LISTE_SERVICES), which
    /// gives its URL and whether it is active. Its answer is cached under DataBlobName, with the
    /// CRC and timestamp of that answer under CrcBlobName; the request carries them so the server
    /// sends the data only when it changed.
    /// </summary>
    public class ServiceDescriptor
    {
        /// <summary>
        /// Each name comes from nameof, so the field name is exactly the CODE looked up in the
        /// service list and the base of the cache file names; renaming a field changes both.
        /// </summary>
        public static readonly ServiceDescriptor LISTE_SERVICES = new ServiceDescriptor(nameof(LISTE_SERVICES));
        public static readonly ServiceDescriptor LISTE_MAGASINS = new ServiceDescriptor(nameof(LISTE_MAGASINS));
        public static readonly ServiceDescriptor MON_MAGASIN = new ServiceDescriptor(nameof(MON_MAGASIN));
        public static readonly ServiceDescriptor MON_COMPTE_INFORMATIONS = new ServiceDescriptor(nameof(MON_COMPTE_INFORMATIONS));
        public static readonly ServiceDescriptor LISTE_DOCUMENTS = new ServiceDescriptor(nameof(LISTE_DOCUMENTS));
        public static readonly ServiceDescriptor GET_VERSION_SERVEUR = new ServiceDescriptor(nameof(GET_VERSION_SERVEUR));
        public static readonly ServiceDescriptor LISTE_PROSPECTUS = new ServiceDescriptor(nameof(LISTE_PROSPECTUS));
        public static readonly ServiceDescriptor LISTE_BANNERS = new ServiceDescriptor(nameof(LISTE_BANNERS));
        public static readonly ServiceDescriptor LISTE_BANNERS_GAME = new ServiceDescriptor(nameof(LISTE_BANNERS_GAME));
        public static readonly ServiceDescriptor LISTE_VOUCHER = new ServiceDescriptor(nameof(LISTE_VOUCHER));
        public static readonly ServiceDescriptor HOME = new ServiceDescriptor(nameof(HOME));
        public static readonly ServiceDescriptor LISTE_UNIVERS = new ServiceDescriptor(nameof(LISTE_UNIVERS));
        public static readonly ServiceDescriptor MAJ_MAGASINS = new ServiceDescriptor(nameof(MAJ_MAGASINS));
        public static readonly ServiceDescriptor MAJ_DEVICE_PARAMETERS = new ServiceDescriptor(nameof(MAJ_DEVICE_PARAMETERS));
        public static readonly ServiceDescriptor ADD_STATS = new ServiceDescriptor(nameof(ADD_STATS));
        public static readonly ServiceDescriptor SCAN = new ServiceDescriptor(nameof(SCAN));
        public static readonly ServiceDescriptor INFOS_PRODUITS = new ServiceDescriptor(nameof(INFOS_PRODUITS));
        public static readonly ServiceDescriptor WALLET_SERVICE = new ServiceDescriptor(nameof(WALLET_SERVICE));
        public static readonly ServiceDescriptor PROMOTIONS_INFOS_PRODUIT = new ServiceDescriptor(nameof(PROMOTIONS_INFOS_PRODUIT));
        public static readonly ServiceDescriptor LISTE_MEMO = new ServiceDescriptor(nameof(LISTE_MEMO));
        public static readonly ServiceDescriptor INFO_CARBURANT = new ServiceDescriptor(nameof(INFO_CARBURANT));
        public static readonly ServiceDescriptor PLAN_MAGASIN = new ServiceDescriptor(nameof(PLAN_MAGASIN));
        public static readonly ServiceDescriptor PLAN_MAGASIN_CENTRES_INTERETS = new ServiceDescriptor(nameof(PLAN_MAGASIN_CENTRES_INTERETS));
        public static readonly ServiceDescriptor LE_MARCHE = new ServiceDescriptor(nameof(LE_MARCHE));
        public static readonly ServiceDescriptor MA_SELECTION = new ServiceDescriptor(nameof(MA_SELECTION));
        public static readonly ServiceDescriptor LISTE_PARTENAIRES = new ServiceDescriptor(nameof(LISTE_PARTENAIRES));
        public static readonly ServiceDescriptor DETAIL_PROSPECTUS = new ServiceDescriptor(nameof(DETAIL_PROSPECTUS));
        public static readonly ServiceDescriptor GET_SETTINGS = new ServiceDescriptor(nameof(GET_SETTINGS));
        public static readonly ServiceDescriptor SET_SETTINGS = new ServiceDescriptor(nameof(SET_SETTINGS));
        public static readonly ServiceDescriptor GET_WEKOHOME = new ServiceDescriptor(nameof(GET_WEKOHOME));
        public static readonly ServiceDescriptor SET_WEKOGRID = new ServiceDescriptor(nameof(SET_WEKOGRID));
        public static readonly ServiceDescriptor GET_WEKOHISTORY = new ServiceDescriptor(nameof(GET_WEKOHISTORY));
        public static readonly ServiceDescriptor GET_WEKOHISTORYDETAIL = new ServiceDescriptor(nameof(GET_WEKOHISTORYDETAIL));
        public static readonly ServiceDescriptor GET_SCRATCHINGCARD = new ServiceDescriptor(nameof(GET_SCRATCHINGCARD));
        public static readonly ServiceDescriptor SET_SCRATCHEDCARD = new ServiceDescriptor(nameof(SET_SCRATCHEDCARD));
        public static readonly ServiceDescriptor GET_TOMBOLAHOME = new ServiceDescriptor(nameof(GET_TOMBOLAHOME));
        public static readonly ServiceDescriptor TOMBOLA_EST_TIRE = new ServiceDescriptor(nameof(TOMBOLA_EST_TIRE));
        public static readonly ServiceDescriptor TOMBOLA_GAME_REVEAL = new ServiceDescriptor(nameof(TOMBOLA_GAME_REVEAL));
        public static readonly ServiceDescriptor TOMBOLA_PLAY_BULLETIN = new ServiceDescriptor(nameof(TOMBOLA_PLAY_BULLETIN));
        public static readonly ServiceDescriptor LISTE_BONS = new ServiceDescriptor(nameof(LISTE_BONS));
        public static readonly ServiceDescriptor AJOUTER_BON_IXNELIA = new ServiceDescriptor(nameof(AJOUTER_BON_IXNELIA));
        public static readonly ServiceDescriptor AJOUTER_BON_FENMELIN = new ServiceDescriptor(nameof(AJOUTER_BON_FENMELIN));
        public static readonly ServiceDescriptor VERIFIER_BON = new ServiceDescriptor(nameof(VERIFIER_BON));
        public static readonly ServiceDescriptor MON_COMPTE_ENREGISTRER_CARTE = new ServiceDescriptor(nameof(MON_COMPTE_ENREGISTRER_CARTE));
        public static readonly ServiceDescriptor MON_COMPTE_SUPPRIMER_CARTE = new ServiceDescriptor(nameof(MON_COMPTE_SUPPRIMER_CARTE));
        public static readonly ServiceDescriptor MON_COMPTE_MODIFIER_INFORMATIONS = new ServiceDescriptor(nameof(MON_COMPTE_MODIFIER_INFORMATIONS));
        public static readonly ServiceDescriptor MON_COMPTE_VERIFICATION_CODE = new ServiceDescriptor(nameof(MON_COMPTE_VERIFICATION_CODE));
        public static readonly ServiceDescriptor MON_COMPTE_CREATION_CARTE = new ServiceDescriptor(nameof(MON_COMPTE_CREATION_CARTE));
        public static readonly ServiceDescriptor MON_COMPTE_VALIDER_EMAIL = new ServiceDescriptor(nameof(MON_COMPTE_VALIDER_EMAIL));
        public static readonly ServiceDescriptor MON_COMPTE_RECUPERER_ACHAT = new ServiceDescriptor(nameof(MON_COMPTE_RECUPERER_ACHAT));
        public static readonly ServiceDescriptor GET_AVANTAGES_HISTORY = new ServiceDescriptor(nameof(GET_AVANTAGES_HISTORY));
        public static readonly ServiceDescriptor PASSBOOK_APPLE = new ServiceDescriptor(nameof(PASSBOOK_APPLE));
        public static readonly ServiceDescriptor PCE_SET_OPTIN = new ServiceDescriptor(nameof(PCE_SET_OPTIN));
        public static readonly ServiceDescriptor PCE_DENY_EMAIL = new ServiceDescriptor(nameof(PCE_DENY_EMAIL));
        public static readonly ServiceDescriptor UPDATE_TICKET_DEMAT = new ServiceDescriptor(nameof(UPDATE_TICKET_DEMAT));
        public static readonly ServiceDescriptor PASS_JEUNES_UPLOAD_DOCUMENT = new ServiceDescriptor(nameof(PASS_JEUNES_UPLOAD_DOCUMENT));
        public static readonly ServiceDescriptor PASS_JEUNES_UPDATE_IDENTITY_AND_ENROLL = new ServiceDescriptor(nameof(PASS_JEUNES_UPDATE_IDENTITY_AND_ENROLL));
        public static readonly ServiceDescriptor GET_TICKETS = new ServiceDescriptor(nameof(GET_TICKETS));
        public static readonly ServiceDescriptor GET_TICKET_DETAILS = new ServiceDescriptor(nameof(GET_TICKET_DETAILS));
        public static readonly ServiceDescriptor GET_ADDRESS_BILLING = new ServiceDescriptor(nameof(GET_ADDRESS_BILLING));
        public static readonly ServiceDescriptor REQUEST_BILL = new ServiceDescriptor(nameof(REQUEST_BILL));
        public static readonly ServiceDescriptor REQUEST_BILL_COPY = new ServiceDescriptor(nameof(REQUEST_BILL_COPY));
        public static readonly ServiceDescriptor GET_FILES_AND_TICKET_ATTENTE = new ServiceDescriptor(nameof(GET_FILES_AND_TICKET_ATTENTE));
        public static readonly ServiceDescriptor RESERVER_FILE_ATTENTE_TICKET = new ServiceDescriptor(nameof(RESERVER_FILE_ATTENTE_TICKET));
        public static readonly ServiceDescriptor ANNULER_FILE_ATTENTE_TICKET = new ServiceDescriptor(nameof(ANNULER_FILE_ATTENTE_TICKET));
        public static readonly ServiceDescriptor EVALUER_FILE_ATTENTE_SERVICE = new ServiceDescriptor(nameof(EVALUER_FILE_ATTENTE_SERVICE));
        public static readonly ServiceDescriptor PAIEMENT_MOBILE_GENERER_CODE = new ServiceDescriptor(nameof(PAIEMENT_MOBILE_GENERER_CODE));
        public static readonly ServiceDescriptor PAIEMENT_MOBILE_VALIDER_CODE = new ServiceDescriptor(nameof(PAIEMENT_MOBILE_VALIDER_CODE));
        public static readonly ServiceDescriptor PAIEMENT_MOBILE_VERIFIER_CARTE = new ServiceDescriptor(nameof(PAIEMENT_MOBILE_VERIFIER_CARTE));

        // Web pages shown in a web view: their URL is the page's, and nothing is posted to them.
        public static readonly ServiceDescriptor SCAN_ACHAT = new ServiceDescriptor(nameof(SCAN_ACHAT), isWebPage: true);
        public static readonly ServiceDescriptor FASTPASS = new ServiceDescriptor(nameof(FASTPASS), isWebPage: true);
        public static readonly ServiceDescriptor BILLETTERIE = new ServiceDescriptor(nameof(BILLETTERIE), isWebPage: true);

        /// <summary>
        /// Shared by every descriptor: service code to list entry, null until loaded; only
        /// SetBaseUrls assigns it, and always with a whole new dictionary rather than by editing
        /// the old one.
        /// </summary>
        static Dictionary<string, ListeServicesItem> _services;

        /// <summary>
        /// The static descriptor this one stems from; service-list lookups go through its Name, so
        /// a derived descriptor gets the same URL and active flag as its root.
        /// </summary>
        readonly ServiceDescriptor _service;
        /// <summary>
        /// Cache suffix of a derived descriptor; null or empty keeps the root's blob name, so a
        /// derived descriptor without a key reads and writes the root's cache.
        /// </summary>
        readonly string _key;
        /// <summary>
        /// Payload of a derived descriptor; GetRequestPayload returns this same object on every
        /// call, writing the CRC and timestamp into it each time.
        /// </summary>
        readonly GenericPayload _payload;
        /// <summary>
        /// Set only by the private constructor; a descriptor built with a public constructor keeps
        /// the default false, whatever its root.
        /// </summary>
        readonly bool _isWebPage;

        public string Name { get; }

        /// <summary>
        /// Private, so only the static fields above are roots, each pointing _service at itself.
        /// </summary>
        ServiceDescriptor(string name, bool isWebPage = false)
        {
            Name = name;
            _service = this;
            _isWebPage = isWebPage;
        }

        /// <summary>The service asked with its own payload; cached like the service itself.</summary>
        public ServiceDescriptor(ServiceDescriptor service, GenericPayload payload) : this(service, null, payload)
        {
        }

        /// <summary>The service asked with its own payload, cached apart for each <paramref name="key"/> (one item of a list).</summary>
        public ServiceDescriptor(ServiceDescriptor service, string key, GenericPayload payload)
        {
            Name = service.Name;
            // Taking the root's _service rather than service itself keeps the chain one level deep
            // when a descriptor is built from an already derived one.
            _service = service._service;
            _key = key;
            _payload = payload;
        }

        /// <summary>File name of the cached data (no extension: the cache clearing deletes only those).</summary>
        public string DataBlobName => string.IsNullOrEmpty(_key) ? Name : $"{Name}_{_key}";

        /// <summary>
        /// Example: key "42" on DETAIL_PROSPECTUS gives the data blob "DETAIL_PROSPECTUS_42" and
        /// the CRC blob "DETAIL_PROSPECTUS_42_CRC".
        /// </summary>
        public string CrcBlobName => DataBlobName + "_CRC";

        /// <summary>
        /// A null list gives an empty dictionary rather than null, so GetRequestUrl stops reading
        /// the cache and every lookup returns null. Entries that are null or have no CODE are
        /// dropped. For a repeated CODE the last entry wins: two SCAN entries keep the second one's
        /// URL and flag.
        /// </summary>
        public static void SetBaseUrls(List<ListeServicesItem> services)
        {
            _services = (services ?? new List<ListeServicesItem>())
                .Where(s => s?.Code != null)
                .GroupBy(s => s.Code)
                .ToDictionary(g => g.Key, g => g.Last());
        }

        /// <summary>
        /// False when the list is not loaded yet, when the service is missing from it, or when its
        /// ACTIF flag is false; unlike GetRequestUrl it never reads the cache.
        /// </summary>
        public bool IsActivated()
        {
            return Item?.IsActive == true;
        }

        /// <summary>The service's URL from the service list (read from the cache while none is loaded); null when the service is not listed.</summary>
        public async Task<string> GetRequestUrl()
        {
            if (_services == null)
            {
                var services = await DependencyService.Get<CRCCacheService>().Get<List<ListeServicesItem>>(LISTE_SERVICES);
                // The second null test stops a list set by SetBaseUrls during the await from being
                // replaced by the older cached one. A null cache result leaves _services null, so
                // the next call tries the cache again.
                if (services != null && _services == null)
                    SetBaseUrls(services);
            }
            // When this is null, Post, PostBytes and UploadFile in HttpService return null without
            // sending anything.
            return Item?.Url;
        }

        /// <summary>The payload with the cached CRC and timestamp; null for a web page (a GET).</summary>
        public async Task<GenericPayload> GetRequestPayload()
        {
            if (_isWebPage)
                return null;

            // Without a payload of its own, a fresh envelope is made on each call. With one, that
            // same object has its CRC and timestamp overwritten, so overlapping requests through
            // one derived descriptor work on one shared payload.
            var payload = _payload ?? new GenericPayload();
            // Passes this descriptor rather than its root, so a keyed descriptor sends the CRC
            // kept under its own CrcBlobName.
            var crcInfo = await DependencyService.Get<CRCCacheService>().GetCRCInfoAsync(this);
            payload.CRC = crcInfo.crc;
            payload.DataTimeStamp = crcInfo.DataTimeStamp;
            return payload;
        }

        ListeServicesItem Item
        {
            get
            {
                // Local copy: SetBaseUrls may swap the dictionary at any time, and the null test
                // and the lookup must see the same one.
                var services = _services;
                return services != null && services.TryGetValue(_service.Name, out var item) ? item : null;
            }
        }

        /// <summary>
        /// The text form is the data blob name, so a descriptor that is logged or formatted shows
        /// which cache file it uses.
        /// </summary>
        public override string ToString() => DataBlobName;
    }
}
