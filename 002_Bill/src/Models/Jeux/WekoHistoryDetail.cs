/*
 * Describes one Weko draw for the player: drawn and played numbers, win flags, gain text and
 * per-tier results. It also provides two formatted date texts and outcome flags that exclude each
 * other.
 */
using System;
using Bill.Data;
using Bill.Extensions;
using Newtonsoft.Json;

namespace Bill.Models.Jeux
{
	public class WekoHistoryDetail
	{
		[JsonProperty("ID_TIRAGE")]
		public int Id { get; set; }

		[JsonProperty("DATE_TIRAGE")]
		public DateTime Date { get; set; }

		public string DateToDisplay => string.Format(TextResources.Jeux_WekoGeneral_Date, Date.ToFormattedLongDate(true));
		public string DateToDisplayDetail => string.Format(TextResources.Jeux_WekoDetail_Date, Date.ToFormattedLongDate(true));

		[JsonProperty("NUMEROS_TIRES")]
		public WekoHistoryNumber[] Numbers { get; set; }

		[JsonProperty("A_JOUE")]
		public bool HasPlayed { get; set; }

		/// <summary>
		/// Played with HasWin true and no jackpot gives HasWinNormal only. A jackpot clears both
		/// flags, and so does not having played.
		/// </summary>
		public bool HasLoose => HasPlayed && !HasWin && !HasWinJackpot;

		public bool HasWinNormal => HasPlayed && HasWin && !HasWinJackpot;

		[JsonProperty("NUMEROS_JOUES")]
		public WekoHistoryNumber[] UserNumbers { get; set; }

		[JsonProperty("EST_GAGNANT")]
		public bool HasWin { get; set; }

		[JsonProperty("EST_GAGNANT_AU_JACKPOT")]
		public bool HasWinJackpot { get; set; }

		[JsonProperty("GAINS_ATTRIBUES")]
		public bool VouchersDistributed { get; set; }

		[JsonProperty("GAIN")]
		public string Amount { get; set; }

		[JsonProperty("RESULTATS")]
		public WekoHistoryDetailResult[] Results { get; set; }

		/// <summary>
		/// False for both a null Results and an empty one.
		/// </summary>
		public bool HasResults => Results != null && Results.Length > 0;
	}
}
