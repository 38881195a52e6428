/*
 * Request body that extends GenericPayload with a grid number and its chosen numbers as strings.
 */
using Bill.Services.Http;
using Newtonsoft.Json;

namespace Bill.Models.Jeux
{
    public class WekoPayload : GenericPayload
	{
		[JsonProperty(PropertyName = "NO_GRILLE")]
		public string Id { get; set; }

		[JsonProperty(PropertyName = "NUMEROS")]
		public string[] Numbers { get; set; }
	}
}
