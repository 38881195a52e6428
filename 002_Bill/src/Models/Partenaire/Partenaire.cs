using System;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Bill.Models.Partenaire
{
    /// <summary>
    /// Partner shown in the app. Every setter is private, so instances are filled only by Json.NET,
    /// which can write private setters on members marked with JsonProperty.
    /// </summary>
    public class Partenaire
    {
        #region properties

        [JsonProperty("LIBELLE")]
        public string Name { get; private set; }

        /// <summary>
        /// ID propre à l'app
        /// </summary>
        [JsonProperty("ID")]
        public string IdAppSite { get; private set; }

        [JsonProperty("TYPE")]
        public string Type { get; private set; }

        /// <summary>
        /// URL de l'image du logo du partenaire
        /// </summary>
        [JsonProperty("URL_PHOTO_LOGO")]
        public string LogoImgURL { get; private set; }

        /// <summary>
        /// URL du site web du partenaire
        /// </summary>
        [JsonProperty("URL_SITE")]
        public string SiteURL { get; private set; }

        /// <summary>
        /// URL de la boutique en ligne du partenaire
        /// </summary>
        [JsonProperty("URL_STORE")]
        public string StoreURL { get; private set; }

        /// <summary>
        /// URL de l'application mobile du partenaire
        /// </summary>
        [JsonProperty("URL_APP")]
        public string AppURL { get; private set; }

        #endregion
    }
}
