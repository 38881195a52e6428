/*
 * Maps a Weko grid: its number, the numbers played as strings, the entry date and whether it can
 * still be played.
 */
using System;
using Newtonsoft.Json;

namespace Bill.Models.Jeux
{
	public class WekoGrid
	{
		[JsonProperty("NUMERO_GRILLE")]
		public string Id { get; set; }

		[JsonProperty("NUMEROS_JOUES")]
		public string[] Numbers { get; set; }

		[JsonProperty("DATE_SAISIE")]
		public DateTime Date { get; set; }

		[JsonProperty("EST_JOUABLE")]
		public bool CanPlay { get; set; }
	}
}
