/*
 * Maps one tombola ticket: its ID, played flag, number and linked challenge. Number 42 displays as
 * "N°42".
 */
using System;
using Newtonsoft.Json;

namespace Bill.Models.Jeux
{
	public class TombolaBulletin
	{
		[JsonProperty("ID")]
		public Guid Id { get; set; }
		[JsonProperty("EST_JOUE")]
		public bool IsPlayed { get; set; }
		[JsonProperty("NUMERO")]
		public int Number { get; set; }
		[JsonProperty("ID_DEFI")]
		public int ChallengeId { get; set; }

		[JsonIgnore]
		public string NumberDisplay => $"N°{Number}";
	}
}
