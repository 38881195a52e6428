/*
 * Maps a tombola challenge from JSON and turns its completion counter into display values. These
 * are the count as text, a filled or empty star once done, and active head and body backgrounds
 * only after more than one completion.
 */
using Newtonsoft.Json;

namespace Bill.Models.Jeux
{
	public class Challenge
	{
		[JsonProperty("ID")]
		public int Id { get; set; }
		[JsonProperty("TITRE")]
		public string Title { get; set; }
		[JsonProperty("SOUS_TITRE")]
		public string SubTitle { get; set; }
		[JsonProperty("DESCRIPTION")]
		public string Description { get; set; }
		[JsonProperty("COMPTEUR_REALISES")]
		public int CompteurRealises { get; set; }
		/// <summary>
		/// A JSON null leaves CompteurMax at its default of 0 instead of failing.
		/// </summary>
		[JsonProperty("COMPTEUR_MAX", NullValueHandling = NullValueHandling.Ignore)]
		public int CompteurMax { get; set; }

		public string DescriptionCount => CompteurRealises.ToString();

		public bool IsDone => CompteurRealises > 0;
		public bool IsMultipleSuccess => CompteurRealises > 1;

		/// <summary>
		/// Example: CompteurRealises 1 gives the filled star, but since it is not above 1 the
		/// backgrounds stay inactive.
		/// </summary>
		public string StarImage => IsDone ? "tombola_etoile_pleine" : "tombola_etoile_vide";

		public string HeadCellBackground => IsMultipleSuccess ? "tombola_defi_teteActif" : "tombola_defi_tetDesactive";

		public string BodyCellBackground => IsMultipleSuccess ? "tombola_defi_corpsActif" : "tombola_defi_corpDesactive";
	}
}
