/*
 * Summarizes one past Weko draw: jackpot and player-win flags, the player's gain as text, and the
 * marked numbers. The draw date is formatted through TextResources for display.
 */
using System;
using Bill.Data;
using Bill.Extensions;
using Newtonsoft.Json;

namespace Bill.Models.Jeux
{
	public class WekoHistory
	{
		[JsonProperty("JACKPOT_REMPORTE")]
		public bool HasJackpot { get; set; }

		[JsonProperty("JOUEUR_A_DES_GAINS")]
		public bool HasWin { get; set; }

		[JsonProperty("GAIN_JOUEUR")]
		public string Amount { get; set; }

		[JsonProperty("NUMEROS")]
		public WekoHistoryNumber[] Numbers { get; set; }

		[JsonProperty("DATE_TIRAGE")]
		public DateTime Date { get; set; }

		[JsonProperty("ID_TIRAGE")]
		public int Id { get; set; }

		/// <summary>
		/// Fills the Jeux_WekoGeneral_Date format with the long-date text of Date.
		/// </summary>
		public string DateToDisplay => string.Format(TextResources.Jeux_WekoGeneral_Date, Date.ToFormattedLongDate(true));
	}
}
