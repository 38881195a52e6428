using System.Collections.Generic;
using Bill.Models.BonAchat;
using Bill.Models.Compte;
using Bill.Models.Home;
using Bill.Models.Magasin;
using Bill.Models.Prospectus.Catalogue;
using Bill.Models.Services;
using Newtonsoft.Json;

namespace Bill.Models.Referentials
{
    /// <summary>One list of the answer with its new CRC and timestamp.</summary>
    public class ReferentialData<T>
    {
        /// <summary>
        /// The JSON names are the server's keys, so renaming them breaks deserialization.
        /// </summary>
        [JsonProperty(PropertyName = "CRC")]
        public long CRC { get; set; }

        /// <summary>
        /// Nullable: an absent or null timestamp in the JSON leaves this null.
        /// </summary>
        [JsonProperty(PropertyName = "TIMESTAMP_DONNEE")]
        public long? DataTimeStamp { get; set; }

        [JsonProperty(PropertyName = "DONNEES")]
        public T Data { get; set; }
    }

    /// <summary>
    /// The lists the server sends back: only those asked whose CRC changed are present.
    /// </summary>
    public class ReferentialsData
    {
        /// <summary>
        /// A null list means it was not sent (not asked for, or its CRC did not change), not that
        /// it is empty.
        /// </summary>
        [JsonProperty(PropertyName = "LISTE_SERVICES")]
        public ReferentialData<List<ListeServicesItem>> Services { get; set; }

        [JsonProperty(PropertyName = "LISTE_MAGASINS")]
        public ReferentialData<List<MagasinSearchResult>> Magasins { get; set; }

        [JsonProperty(PropertyName = "MON_MAGASIN")]
        public ReferentialData<Magasin.Magasin> MonMagasin { get; set; }

        [JsonProperty(PropertyName = "LISTE_PROSPECTUS")]
        public ReferentialData<List<ListeProspectusItemResponse>> Prospectus { get; set; }

        [JsonProperty(PropertyName = "LISTE_DOCUMENTS")]
        public ReferentialData<List<Document.Document>> Documents { get; set; }

        [JsonProperty(PropertyName = "MON_COMPTE_INFORMATIONS")]
        public ReferentialData<AccountPersonalData> Compte { get; set; }

        /// <summary>
        /// This is a single string. MonMagasin, Compte and BonsAchat are single objects rather than
        /// lists.
        /// </summary>
        [JsonProperty(PropertyName = "GET_VERSION_SERVEUR")]
        public ReferentialData<string> VersionServeur { get; set; }

        [JsonProperty(PropertyName = "LISTE_BANNERS")]
        public ReferentialData<List<Banner>> Bannieres { get; set; }

        [JsonProperty(PropertyName = "LISTE_BANNERS_GAME")]
        public ReferentialData<List<Banner>> BannieresJeu { get; set; }

        [JsonProperty(PropertyName = "LISTE_VOUCHER")]
        public ReferentialData<VoucherInfo> BonsAchat { get; set; }
    }
}
