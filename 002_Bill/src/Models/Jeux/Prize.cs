/*
 * Maps a tombola prize from JSON and builds its display texts from TextResources formats. The
 * texts cover the quantity or win count, the value, legal notices, winning ticket numbers and a
 * banner chosen by rank.
 */
using System;
using Bill.Data;
using Newtonsoft.Json;
using System.Linq;
using Environment = System.Environment;

namespace Bill.Models.Jeux
{
	public class Prize
	{
		[JsonProperty("NOM")]
		public string Name { get; set; }
		[JsonProperty("QUANTITE")]
		public long Quantity { get; set; }

		public string NameAndQuantity => $"{Quantity} {Name}";

		/// <summary>
		/// Example: WinningNumbers [12, 40] with Name "Bon" gives "Bon x2". One or zero numbers
		/// give just the name. WinningNumbers must be non-null here.
		/// </summary>
		public string NameAndQuantityWin => (WinningNumbers.Count() > 1) ? $"{Name} x{WinningNumbers.Count()}" : Name;

		[JsonProperty("VALEUR")]
		public string PriceValue { get; set; }

		public string FormatedPriceValue => string.Format(TextResources.Tombola_JeuxListe_ValeurLot, PriceValue);

		[JsonProperty("RANG")]
		public int Rang { get; set; }

		[JsonProperty("EST_GAGNE")]
		public bool HadWon { get; set; }

		[JsonProperty("EST_RETIRE")]
		public bool HadTake { get; set; }

		/// <summary>
		/// A JSON null leaves LimitDate at default(DateTime).
		/// </summary>
		[JsonProperty("DATE_LIMITE_RETRAIT", NullValueHandling = NullValueHandling.Ignore)]
		public DateTime LimitDate { get; set; }

		[JsonProperty("IMAGE_URL")]
		public string PictureUrl { get; set; }

		[JsonProperty("LOGO_FOURNISSEUR_URL")]
		public string BrandUrl { get; set; }

		[JsonProperty("DESCRIPTION")]
		public string Description { get; set; }

		public bool GotDescription => !string.IsNullOrWhiteSpace(Description);

		[JsonProperty("MENTIONS_LEGALES")]
		public string MentionsLegales { get; set; }

		/// <summary>
		/// Each literal backslash-n pair becomes the platform newline. Blank or null text gives an
		/// empty string.
		/// </summary>
		public string MentionsLegalesParsed => GotLegal ? MentionsLegales.Replace("\\n", Environment.NewLine) : string.Empty;

		public bool GotLegal => !string.IsNullOrWhiteSpace(MentionsLegales);

		[JsonProperty("CONDITION_RETRAIT")]
		public int TypeRetrait { get; set; }
		[JsonProperty("NUMEROS_GAGNANTS")]
		public int[] WinningNumbers { get; set; }

		/// <summary>
		/// A null or empty array gives an empty string, and [12, 40] gives "12, 40".
		/// </summary>
		[JsonIgnore]
		public string WinningNumberString => WinningNumbers == null || !WinningNumbers.Any() ? string.Empty : String.Join(", ", WinningNumbers);

		public bool IsMultipleWin => WinningNumbers.Length > 1;

		/// <summary>
		/// A prize that was not won gets the not-won text. A won prize gets the multiple-ticket
		/// format when it has more than one number, otherwise the single-ticket format.
		/// </summary>
		[JsonIgnore]
		public string WinningNumberDisplay => HadWon ? IsMultipleWin ? string.Format(TextResources.Tombola_Resultat_MultipleBulletin,WinningNumberString) : string.Format(TextResources.Tombola_Resultat_Ticket, WinningNumberString) : TextResources.Tombola_Historique_PasGagne;

		public string BannerText
		{
			get
			{
				// Ranks 1 to 3 get their own banner, and any other rank, including 0, gets the
				// generic one.
				switch (Rang)
				{
					case 1:
						return TextResources.Tombola_Historique_Gagne1erLot;
					case 2:
						return TextResources.Tombola_Historique_Gagne2emeLot;
					case 3:
						return TextResources.Tombola_Historique_Gagne3emeLot;
					default:
						return TextResources.Tombola_Historique_GagneGeneriqueLot;
				}
			}
		}
	}
}
