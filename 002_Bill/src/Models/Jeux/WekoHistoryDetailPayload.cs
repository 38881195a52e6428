/*
 * Request body that extends GenericPayload with the draw ID under ID_TIRAGE.
 */
using Bill.Services.Http;
using Newtonsoft.Json;

namespace Bill.Models.Jeux
{
	public class WekoHistoryDetailPayload : GenericPayload
	{
		[JsonProperty(PropertyName = "ID_TIRAGE")]
		public int Id { get; set; }
	}
}
