/*
 * Reads product detail JSON, including optional audio and video sections, and derives display
 * values from it. These are an EAN with a "Ref" prefix, media flags set by which section is
 * present, and image lists split by Type_Image.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Bill.Models.InfoProduit
{
	public class InfoProduitDetails : IInfoProduitCommon
    {
		[JsonProperty("IMAGE_PRODUITS")]
		public IList<ProductImage> GeneralPhotos { get; set; }
		[JsonProperty("URL_STICKER")]
		public string DiscountImgURL { get; set; }
		[JsonProperty("DESIGNATION")]
		public string Libelle { get; set; }
		[JsonProperty("PRIX_NUMERIQUE")]
		public decimal Price { get; set; }
		[JsonProperty("PRIX_BARRE")]
		public string OriginPrice { get; set; }
		[JsonProperty("EAN")]
		public string Ean { get; set; }
		[JsonProperty("AUDIO")]
		public InfoProduitAudioContent AudioContent { get; set; }
		[JsonProperty("VIDEO")]
		public InfoProduitVideoContent VideoContent { get; set; }

        [JsonIgnore]
        public string EanDisplay => $"Ref : {Ean}";

		[JsonIgnore]
		public bool IsAudio => AudioContent != null;
		[JsonIgnore]
		public bool IsVideo => VideoContent != null;

		/// <summary>
		/// Returns the images with Type_Image 0. Each read filters GeneralPhotos again into a new
		/// list, so GeneralPhotos must be set before this is read.
		/// </summary>
		[JsonIgnore]
		public IList<ProductImage> ProductPhotos => GeneralPhotos.Where(x => x.Type_Image == 0).ToList();

		/// <summary>
		/// Returns the images with Type_Image 1, at most three. With five such images, the first
		/// three in source order are returned.
		/// </summary>
		[JsonIgnore]
		public IList<ProductImage> Pastilles => GeneralPhotos.Where(x => x.Type_Image == 1).Take(3).ToList();
	}
}
