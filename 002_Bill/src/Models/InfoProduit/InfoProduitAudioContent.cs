/*
 * Maps the AUDIO section of product JSON into a listenable flag and a list of tracks. A track
 * counts as having audio only when its extract URL is non-empty.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Bill.Models.InfoProduit
{
	public class InfoProduitAudioContent
	{
		[JsonProperty("AVEC_EXTRAIT")]
		public bool IsListenable { get; set; }

		[JsonProperty("PISTES")]
		public IList<AudioContent> AudioTracks { get; set; }
	}

	public class AudioContent
	{
		[JsonProperty("TITRE")]
		public string Title { get; set; }

		[JsonProperty("DISQUE")]
		public string Disk { get; set; }

		[JsonProperty("URL_EXTRAIT")]
		public string Url { get; set; }

		/// <summary>
		/// Both a null Url and an empty Url give false. The property is not serialized.
		/// </summary>
		[JsonIgnore]
		public bool HasAudio => !string.IsNullOrEmpty(Url);
	}
}
