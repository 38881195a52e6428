/*
 * Maps the Weko home data: next and previous draw dates, the shared amount, grid size and how many
 * numbers to play. It also carries the fidelity card flag, current and previous draw statuses,
 * previous winnings and the player's current grid.
 */
using System;
using Bill.Models.Jeux;
using Newtonsoft.Json;

namespace Bill.Models.Jeux
{
	public class WekoHomeInfo
	{
		[JsonProperty("DATE_TIRAGE")]
		public DateTime NextTirage { get; set; }

		[JsonProperty("DATE_PRECEDENT_TIRAGE")]
		public DateTime PreviousTirageDate { get; set; }

		[JsonProperty("MONTANT_PARTAGE")]
		public double AmountToWin { get; set; }

		[JsonProperty("TAILLE_GRILLE")]
		public int GridSize { get; set; }

		[JsonProperty("NOMBRE_NUMERO_A_JOUER")]
		public int MaxNumber { get; set; }

		[JsonProperty("EST_ENCARTE")]
		public bool HasCardFidelity { get; set; }

		[JsonProperty("STATUT_TIRAGE_EN_COURS")]
		public TirageStatus TirageStatus { get; set; }

		[JsonProperty("STATUT_JOUEUR_VS_PRECEDENT_TIRAGE")]
		public PreviousTirageStatus PreviousTirageStatus { get; set; }

		/// <summary>
		/// Flag for whether the player has winnings. LastAmountWin holds the amount for the
		/// previous draw.
		/// </summary>
		[JsonProperty("JOUEUR_A_DES_GAIN")]
		public bool HasAnAmountWined { get; set; }

		[JsonProperty("MONTANT_GAINS_AU_PRECEDENT_TIRAGE")]
		public double LastAmountWin { get; set; }

		[JsonProperty("GRILLE")]
		public WekoGrid CurrentGrid { get; set; }
	}
}
