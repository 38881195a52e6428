/*
 * Groups scratch cards under one game with its rules link and format. The first card's provider
 * logo serves as the game picture.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Bill.Models.Jeux
{
	public class ScratchingGame
	{
		[JsonProperty("LIBELLE_JEU")]
		public string Name { get; set; }

		[JsonProperty("ID_JEU")]
		public string Id { get; set; }

		[JsonProperty("ID_REGLEMENT")]
		public int IdRule { get; set; }

		[JsonProperty("FORMAT_REGLEMENT")]
		public string RuleFormat { get; set; }

		[JsonProperty("VIGNETTES")]
		public List<ScratchingCard> CardList { get; set; }

		[JsonProperty("URL_REGLEMENT")]
		public string RuleUrl { get; set; }

		/// <summary>
		/// An empty list gives an empty string, but CardList itself must not be null.
		/// </summary>
		public string PictureUrl => CardList.Any() ? CardList.First().ProviderImageUrl : string.Empty;
	}
}
