/*
 * Request body that extends GenericPayload with the tickets to play, sent as strings under
 * BULLETINS_A_JOUER.
 */
using System.Collections.Generic;
using Bill.Services.Http;
using Newtonsoft.Json;

namespace Bill.Models.Jeux
{
	public class TombolaPlayPayload : GenericPayload
	{
		[JsonProperty(PropertyName = "BULLETINS_A_JOUER")]
		public List<string> BulletinsToPlay { get; set; }
	}
}
