/*
 * Response root that holds the list of tombola games under the JEUX key.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Bill.Models.Jeux
{
	public class TombolaListResponse
	{
		[JsonProperty("JEUX")]
		public List<TombolaGame> Jeux { get; set; }
	}
}
