/*
 * Maps one result tier of a Weko draw: the winner count and the amount as text for a given count
 * of winning numbers.
 */
using Newtonsoft.Json;

namespace Bill.Models.Jeux
{
	public class WekoHistoryDetailResult
	{
		[JsonProperty("NB_GAGNANTS")]
		public int WinnersCount { get; set; }

		[JsonProperty("MONTANT_GAIN")]
		public string Amount { get; set; }

		[JsonProperty("NB_NUMEROS_GAGNANTS")]
		public int NbNumber { get; set; }
	}
}
