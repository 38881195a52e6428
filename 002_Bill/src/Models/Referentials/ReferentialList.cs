using Newtonsoft.Json;

namespace Bill.Models.Referentials
{
    /// <summary>
    /// The lists asked along with a request (LISTE_REFERENTIEL), one property per service; a null
    /// property is not asked.
    /// </summary>
    public class ReferentialList
    {
        [JsonProperty(PropertyName = "LISTE_SERVICES")]
        public Referential Services { get; set; }

        [JsonProperty(PropertyName = "LISTE_MAGASINS")]
        public Referential Magasins { get; set; }

        [JsonProperty(PropertyName = "MON_MAGASIN")]
        public Referential MonMagasin { get; set; }

        [JsonProperty(PropertyName = "LISTE_PROSPECTUS")]
        public Referential Prospectus { get; set; }

        [JsonProperty(PropertyName = "LISTE_DOCUMENTS")]
        public Referential Documents { get; set; }

        [JsonProperty(PropertyName = "MON_COMPTE_INFORMATIONS")]
        public Referential Fidelity { get; set; }

        [JsonProperty(PropertyName = "GET_VERSION_SERVEUR")]
        public Referential VersionServeur { get; set; }

        [JsonProperty(PropertyName = "LISTE_BANNERS")]
        public Referential Banners { get; set; }

        [JsonProperty(PropertyName = "LISTE_BANNERS_GAME")]
        public Referential BannersGame { get; set; }

        [JsonProperty(PropertyName = "LISTE_VOUCHER")]
        public Referential BonsAchat { get; set; }

        /// <summary>
        /// After the card is removed the services, the account and the vouchers change: they are
        /// asked again in full.
        /// </summary>
        public static ReferentialList RefreshReferentialsForLogout()
        {
            return new ReferentialList
            {
                Services = Referential.CreateForInitialization(),
                Fidelity = Referential.CreateForInitialization(),
                BonsAchat = Referential.CreateForInitialization()
            };
        }
    }
}
