/*
 * Product detail for a catalogue item, implementing IInfoProduitCommon. It holds images, sticker
 * URL, label, numeric Price with OriginPrice text, descriptions, catalogue name, validity texts
 * and dates, origin and packaging. The single GeneralPhotos list is split by each image's
 * Type_Image into ProductPhotos and Pastilles. A missing date key leaves DateTime.MinValue.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bill.Models.InfoProduit
{
    public class InfoProduitProspectus : IInfoProduitCommon
    {
        [JsonProperty("IMAGE_PRODUITS")]
        public IList<ProductImage> GeneralPhotos { get; set; }

        // Sticker
        [JsonProperty("URL_STICKER")]
        public string DiscountImgURL { get; set; }

        // Designation
        [JsonProperty("DESIGNATION")]
        public string Libelle { get; set; }

        // Prix du produit
        [JsonProperty("PRIX_NUMERIQUE")]
        public decimal Price { get; set; }

        [JsonProperty("PRIX_BARRE")]
        public string OriginPrice { get; set; }

        // Description
        [JsonProperty("DESCRIPTION")]
        public string ProductDesc { get; set; }

        // Mention
        [JsonProperty("MENTION")]
        public string AddProductDesc { get; set; }

        // Nom du prospectus
        [JsonProperty("NOM_PROSPECTUS")]
        public string CatalogName { get; set; }

        [JsonProperty("TEXTE_DATE_PROSPECTUS")]
        public string ProductValidity { get; set; }

        [JsonProperty("TEXTE_DATE_PROSPECTUS_GENERAL")]
        public string CatalogValidity { get; set; }

        [JsonProperty("DATE_FIN_VALIDITE")]
        public DateTime CatalogExpirationDate { get; set; }

        [JsonProperty("DATE_FIN")]
        public DateTime ExpirationDate { get; set; }

        // URL de la couverture
        [JsonProperty("URL_IMAGE_PROSPECTUS")]
        public string CatalogCoverURL { get; set; }

        [JsonProperty("ORIGINE")]
        public string ProductOrigin { get; set; }

        [JsonProperty("PACKAGING")]
        public string ProductPackaging { get; set; }

        /// <summary>
        /// Keeps the Type_Image 0 entries in list order. A new list is built on every read, so
        /// changing it never alters GeneralPhotos. A null GeneralPhotos gives an empty list.
        /// </summary>
        [JsonIgnore]
        public IList<ProductImage> ProductPhotos
        {
            get
            {
                if (GeneralPhotos == null)
                    return new List<ProductImage>();
                else
                    return GeneralPhotos.Where(x => x.Type_Image == 0).ToList();
            }
        }

        /// <summary>
        /// Keeps Type_Image 1 only, capped at the first three in list order, so five such images
        /// give three. Images with any other Type_Image value appear in neither list.
        /// </summary>
        [JsonIgnore]
        public IList<ProductImage> Pastilles
        {
            get
            {
                if (GeneralPhotos == null)
                    return new List<ProductImage>();
                else
                    return GeneralPhotos.Where(x => x.Type_Image == 1).Take(3).ToList();
            }
        }

    }

    public class ProductImage
    {
        [JsonProperty("URL_PRODUIT")]
        public string Url { get; set; }

        [JsonProperty("TYPE_IMAGE")]
        public int Type_Image { get; set; } // 0: jumbotron_produit, 1 : pastille
    }
}
