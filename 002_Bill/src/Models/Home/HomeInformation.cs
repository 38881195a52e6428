/*
 * Aggregates a response read from JSON: a market product and its count, the HasRecettes,
 * HasConseils, game and selection flags, local news, referentials and a PCE status block. Opt-in
 * serialization limits the mapped members to those marked JsonProperty, and a few getters fold
 * those flags together. Promo, News and Banner are standalone records. PCEStatusInformations turns
 * its status and day count into a prompt text.
 */
using System;
using Bill.Data;
using Bill.Models.Marche;
using Bill.Models.Referentials;
using Newtonsoft.Json;

namespace Bill.Models.Home
{
    /// <summary>
    /// With OptIn, only JsonProperty members are read or written, so computed getters such as
    /// HasJeuxAvailable never appear in the JSON.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class HomeInformation
    {
        [JsonProperty(PropertyName = "PRODUIT_MARCHE")]
        public Produit ProductFromMarket { get; set; }

        [JsonProperty(PropertyName = "NOMBRE_PRODUIT_MARCHE")]
        public int NbProductInMarket { get; set; }

        [JsonProperty(PropertyName = "RECETTE_DISPONIBLE")]
        public bool HasRecettes { get; set; }

        [JsonProperty(PropertyName = "CONSEIL_DISPONIBLE")]
        public bool HasConseils { get; set; }

        [JsonProperty(PropertyName = "ACTUALITE_LOCALE")]
        public News[] News { get; set; }

        [JsonProperty(PropertyName = "LOTO_DISPONIBLE")]
        public bool HasWekoAvailable { get; set; }

        [JsonProperty(PropertyName = "TOMBOLA_DISPONIBLE")]
        public bool HasTombolaAvailable { get; set; }

        [JsonProperty(PropertyName = "GRATTAGE_DISPONIBLE")]
        public bool HasScratchAvailable { get; set; }

        /// <summary>
        /// True when any one of the three game flags is set.
        /// </summary>
        public bool HasJeuxAvailable { get { return HasScratchAvailable || HasTombolaAvailable || HasWekoAvailable; } }

        [JsonProperty(PropertyName = "SELECTION_DISPONIBLE")]
        public bool HasMaSelection { get; set; }

        /// <summary>
        /// True only when HasRecettes and HasConseils are both false and there is exactly one
        /// market product. A count of 0 or 2 gives false.
        /// </summary>
        public bool HasUniqueSelectionMarche { get { return !HasRecettes && !HasConseils && NbProductInMarket == 1; } }

        // Referentials
        [JsonProperty(PropertyName = "REFERENTIELS")]
        public ReferentialsData Referentials { get; set; }

        [JsonProperty(PropertyName = "STATUT_PCE_MAIL")]
        public PCEStatusInformations PCEStatus { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class Promo
    {
        [JsonProperty(PropertyName = "EAN")]
        public string EAN { get; set; }

        [JsonProperty(PropertyName = "DESIGNATION")]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "PRIX")]
        public string Price { get; set; }

        [JsonProperty(PropertyName = "LST_STICKERS")]
        public string[] Stickers { get; set; }
        [JsonProperty(PropertyName = "URL_PHOTO")]
        public string UrlPhoto { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class News
    {
        [JsonProperty(PropertyName = "TITRE")]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "URL_IMAGE")]
        public string UrlImage { get; set; }

        public bool GotImage { get { return !string.IsNullOrWhiteSpace(UrlImage); } }

        /// <summary>
        /// This has no JsonProperty under OptIn, so JSON never fills it. It stays 0 unless code
        /// assigns it.
        /// </summary>
        public int Picture_type { get; set; }

        [JsonProperty(PropertyName = "TEXTE")]
        public string Text { get; set; }

        [JsonProperty(PropertyName = "URL_NAVIGATION")]
        public string UrlNavigation { get; set; }
        /// <summary>
        /// Needs a non-empty UrlNavigation and IsMc18 off. The flag is read from App.AppContext on
        /// each access.
        /// </summary>
        public bool HasUrlNavigationAndNotMC18 { get { return !string.IsNullOrEmpty(UrlNavigation) && !App.AppContext.IsMc18; } }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class Banner
    {
        [JsonProperty(PropertyName = "URL_ACTION")]
        public string Url { get; set; }

        [JsonProperty(PropertyName = "URL_IMAGE")]
        public string UrlImage { get; set; }

        [JsonProperty(PropertyName = "LIBELLE")]
        public string Libelle { get; set; }

        [JsonProperty(PropertyName = "LANCEMENT_URL_INTERNE")]
        public bool OpenInWebView { get; set; }

        [JsonProperty(PropertyName = "DATE_FIN")]
        public DateTime EndDate { get; set; }
    }

    public class PCEStatusInformations
    {
        [JsonProperty(PropertyName = "NB_JOURS")]
        public int DaysCount { get; set; }

        [JsonIgnore]
        public string IncitationText
        {
            get
            {
                // Step1 gives the incitation text. Every other status, including Validated or an
                // absent ETAT left at 0, falls to the ultimatum texts: a DaysCount of 1 uses the
                // single-day text, and 3 formats the general one with 3.
                if (Status == PCEStatus.Step1)
                    return TextResources.PCE_Accueil_TexteIncitation;

                return DaysCount == 1 ?
                    TextResources.PCE_Accueil_TexteUltimatumUnJour :
                    string.Format(TextResources.PCE_Accueil_TexteUltimatum, DaysCount);
            }
        }

        [JsonProperty(PropertyName = "ETAT")]
        public PCEStatus Status { get; set; }

        /// <summary>
        /// True for Step2 and Blocked only. Step1, Validated and an unset 0 all give false.
        /// </summary>
        public bool HasUltimatum { get { return Status == PCEStatus.Step2 || Status == PCEStatus.Blocked; } }

        #region Internal Class
        /// <summary>
        /// The explicit values 1 to 4 map the numeric ETAT; 0 matches no member.
        /// </summary>
        public enum PCEStatus
        {
            Step1 = 1,
            Step2 = 2,
            Blocked = 3,
            Validated = 4
        }
        #endregion
    }
}
