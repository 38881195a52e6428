/*
 * Maps the VIDEO section of product JSON: a trailer flag and URL, plus film metadata such as
 * director, actors, duration, genre and synopsis.
 */
using Newtonsoft.Json;

namespace Bill.Models.InfoProduit
{
	public partial class InfoProduitVideoContent
	{
		/// <summary>
		/// The trailer flag is read separately from TrailerUrl, and nothing in this class ties one
		/// to the other.
		/// </summary>
		[JsonProperty("AVEC_BANDE_ANNONCE")]
		public bool IsWatchabale { get; set; }

		[JsonProperty("URL_BANDE_ANNONCE")]
		public string TrailerUrl { get; set; }

		[JsonProperty("TITRE")]
		public string Title { get; set; }

		[JsonProperty("TYPE")]
		public string Type { get; set; }

		[JsonProperty("DIRECTEUR")]
		public string DirectorName { get; set; }

		[JsonProperty("ACTEUR")]
		public string ActorsName { get; set; }

		[JsonProperty("DUREE")]
		public int Duration { get; set; }

		[JsonProperty("GENRE")]
		public string Genre { get; set; }

		[JsonProperty("SYNOPSIS")]
		public string Synopsis { get; set; }
	}
}
