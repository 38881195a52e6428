/*
 * Wraps the EST_TIRE flag returned for a tombola draw.
 */
using Newtonsoft.Json;

namespace Bill.Models.Jeux
{
	public class TombolaEstTirerResponse
	{
		[JsonProperty("EST_TIRE")]
		public bool EstTire { get; set; }
	}
}
