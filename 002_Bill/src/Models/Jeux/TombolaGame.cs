/*
 * Maps a tombola game with its prizes, challenges and tickets, and derives display values. These
 * are formatted draw and deactivation dates, the unplayed tickets, and a three-slot list of prize
 * brand logos. Status alone decides IsDoneNotPlayed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bill.Data;
using Bill.Extensions;
using Newtonsoft.Json;

namespace Bill.Models.Jeux
{
	public class TombolaGame
	{
		[JsonProperty("ID")]
		public int Id { get; set; }
		[JsonProperty("NOM")]
		public string Name { get; set; }
		[JsonProperty("ID_REGLEMENT")]
		public int IdRule { get; set; }
		[JsonProperty("URL_REGLEMENT")]
		public string RuleUrl { get; set; }
		[JsonProperty("FORMAT_REGLEMENT")]
		public string RuleFormat { get; set; }
		[JsonProperty("DATE_TIRAGE")]
		public DateTime DateTirage { get; set; }
		[JsonProperty("DATE_DESACTIVATION_AVANTAGE")]
		public DateTime DateDesactivationDefi { get; set; }
		[JsonIgnore]
		public string DateFormated { get { return string.Format(TextResources.Tombola_Commun_DateTirage, DateTirage.ToFormattedDate(false, true)); } }
		[JsonIgnore]
		public string DateDesactivationFormated { get { return string.Format(TextResources.Tombola_DefiListe_DateFin, DateDesactivationDefi.ToFormattedDate(true, true)); } }

		[JsonProperty("EST_GAGNANT")]
		public bool HasWon { get; set; }

		public bool IsDoneNotPlayed => Status == TombolaState.FiniNonJouer;

		[JsonProperty("STATUT")]
		public TombolaState Status { get; set; }
		[JsonProperty("LOTS")]
		public List<Prize> Prizes { get; set; }
		[JsonProperty("DEFIS")]
		public List<Challenge> Challenges { get; set; }
		[JsonProperty("BULLETINS")]
		public List<TombolaBulletin> Bulletins { get; set; }
		/// <summary>
		/// Null Bulletins gives a new empty list. Otherwise it returns the tickets with IsPlayed
		/// false, as a fresh list on each read.
		/// </summary>
		[JsonIgnore]
		public List<TombolaBulletin> UnplayedBulletins { get { return Bulletins == null ? new List<TombolaBulletin>() : Bulletins.Where(j => !j.IsPlayed).ToList(); } }

		[JsonIgnore]
		public List<string> BrandIconList
		{
			get
			{
				// Null Prizes gives an empty list, not three blank slots.
				if (Prizes == null) return new List<string>();

				var completeList = Prizes.Select(j => j.BrandUrl).Take(3).ToList();

				// Pads the list to exactly three entries. One prize gives [its BrandUrl, "", ""],
				// and five prizes keep only the first three.
				while (completeList.Count < 3)
				{
					completeList.Add(string.Empty);
				}

				return completeList;
			}
		}

		/// <summary>
		/// The explicit numbers fix how each STATUT value maps. In this class only FiniNonJouer (6)
		/// is tested.
		/// </summary>
		public enum TombolaState
		{
			EnCoursAvecBulletin = 1,
			FiniResultatNonDecouvert = 2,
			FiniGagnantAttenteRecuperationLot = 3,
			EnCoursSansBulletin = 4,
			FiniResultatDecouvert = 5,
			FiniNonJouer = 6
		}
	}
}
