/*
 * Maps one Weko number value with its EST_MARQUE flag.
 */
using Newtonsoft.Json;

namespace Bill.Models.Jeux
{
	public class WekoHistoryNumber
	{
		[JsonProperty("VALEUR")]
		public int Value { get; set; }

		[JsonProperty("EST_MARQUE")]
		public bool IsCorrect { get; set; }
	}
}
