/*
 * Market product read from JSON, covering price, unit, images, discount, validity, legal and
 * health texts, labels and origin, plus a few display helpers. Most optional text fields get an
 * empty string instead of null when the JSON leaves them out, so binding them shows empty text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;

namespace Bill.Models.Marche
{
    public class Produit
    {
        #region fields

        /// <summary>
        /// Maps TYPE_UNITE_PRIX to the unit suffix shown after the price, where 0 and 1 show
        /// nothing. Each Produit gets its own instance of this dictionary.
        /// </summary>
        public Dictionary<int, string> TypePriceDictionary = new Dictionary<int, string>()
        {
            { 0, string.Empty },
            { 1, string.Empty },
            { 2, "/kg" },
            { 3, "/L" },
            { 4, "l'unité" },
            { 5, "la pièce" }
        };

        #endregion

        #region Properties

        [JsonProperty("LIBELLE_LIGNE_1")]
        public string Text1 { get; set; }

        /// <summary>
        /// With Populate and DefaultValue(""), Json.NET sets an empty string when LIBELLE_LIGNE_2
        /// is missing; the same pattern repeats on the text fields below.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty("LIBELLE_LIGNE_2", DefaultValueHandling = DefaultValueHandling.Populate)]
        public string Text2 { get; set; }

        [JsonProperty("URL_IMAGE")]
        public string ImgURL { get; set; }

        [JsonProperty("PRIX_NUMERIQUE")]
        public decimal Price { get; set; }

        /// <summary>
        /// The price formatted with the current culture plus a trailing space, so 2.5 becomes "2.5
        /// " or "2,5 " depending on culture.
        /// </summary>
        [JsonIgnore]
        public string PriceForView => Price.ToString() + " ";

        [JsonProperty("UNITE_PRIX")]
        public string Currency { get; set; }

        [JsonIgnore]
        public string CurrencyForView => Currency + " ";

        [JsonProperty("HAUTEUR_IMAGE")]
        public short ImgHeight { get; set; }

        [JsonProperty("LARGEUR_IMAGE")]
        public short ImgWidth { get; set; }

        [DefaultValue("")]
        [JsonProperty("POURCENTAGE", DefaultValueHandling = DefaultValueHandling.Populate)]
        public string PercentDiscount { get; set; }

        [DefaultValue("")]
        [JsonProperty("PRIX_BARRE", DefaultValueHandling = DefaultValueHandling.Populate)]
        public string StrikedPrice { get; set; }

        [DefaultValue("")]
        [JsonProperty("BANDEAU", DefaultValueHandling = DefaultValueHandling.Populate)]
        public string SpecialOffer { get; set; }

        [JsonProperty("TYPE_UNITE_PRIX")]
        public int TypePriceIndex { get; set; }

        /// <summary>
        /// Looks up the unit suffix, so 3 gives "/L". An index outside 0 to 5 makes the lookup
        /// throw KeyNotFoundException.
        /// </summary>
        public string TypePrice => TypePriceDictionary[TypePriceIndex];

        /// <summary>
        /// Populate without a DefaultValue leaves DateTime.MinValue when the date is missing.
        /// </summary>
        [JsonProperty("DATE_FIN_VALIDITE", DefaultValueHandling = DefaultValueHandling.Populate)]
        public DateTime ExpirationDate { get; set; }

        [DefaultValue("")]
        [JsonProperty("TEXTE_VALIDITE", DefaultValueHandling = DefaultValueHandling.Populate)]
        public string TermsForUse { get; set; }

        [DefaultValue("")]
        [JsonProperty("MENTIONS_LEGALES", DefaultValueHandling = DefaultValueHandling.Populate)]
        public string LegalTerms { get; set; }

        [DefaultValue("")]
        [JsonProperty("MENTION_SANTE", DefaultValueHandling = DefaultValueHandling.Populate)]
        public string HealthTerms { get; set; }

        [DefaultValue("")]
        [JsonProperty("ORIGINE", DefaultValueHandling = DefaultValueHandling.Populate)]
        public string PlaceofOrigin { get; set; }

        [DefaultValue("")]
        [JsonProperty("ORIGINE_BRUT", DefaultValueHandling = DefaultValueHandling.Populate)]
        public string Origin { get; set; }

        [JsonProperty("LABELS")]
        public List<Label> Labels { get; set; }

        [JsonProperty("URL_STICKER")]
        public string DiscountImgURL { get; set; }

        [JsonProperty("ID_PRODUIT")]
        public int ProductUniqueId { get; set; }

        /// <summary>
        /// These three properties have no JSON attribute, so Json.NET can match them only by their
        /// own names.
        /// </summary>
        public string Category { get; set; }
        public string CategoryIcon { get; set; }

        public bool IsLastItem { get; set; }

        #endregion
    }
}
