/*
 * Request body that extends GenericPayload with the game ID under ID_JEU.
 */
using Bill.Services.Http;
using Newtonsoft.Json;

namespace Bill.Models.Jeux
{
	public class TombolaRevealSignalPayload : GenericPayload
	{
		[JsonProperty(PropertyName = "ID_JEU")]
		public string IdGame { get; set; }
	}
}
