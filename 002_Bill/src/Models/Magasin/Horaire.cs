/*
 * One opening-hours entry, either for a weekday or for a dated exception, read from JSON, with
 * computed strings and flags for display.
 */
using Newtonsoft.Json;
using System;
using Bill.Extensions;
using Xamarin.Forms;
using System.Timers;

namespace Bill.Models.Magasin
{
    public class Horaire
    {
        #region properties

        /// <summary>
        /// 1 stands for Monday through 7 for Sunday, as IsToday reads it.
        /// </summary>
        [JsonProperty(PropertyName = "ORDER")]
        public int Order { get; set; }

        [JsonProperty(PropertyName = "JOUR")]
        public string Day { get; set; }

        [JsonProperty(PropertyName = "DATE_TEXTE")]
        public string DayFormat { get; set; }

        [JsonProperty(PropertyName = "HORAIRES_P1")]
        public string Horaire1 { get; set; }

        [JsonProperty(PropertyName = "HORAIRES_P2")]
        public string Horaire2 { get; set; }

        [JsonProperty(PropertyName = "HORAIRE_FIN")]
        public TimeSpan? HoraireFin { get; set; }

        [JsonProperty(PropertyName = "HORAIRE_DEBUT")]
        public TimeSpan? HoraireDebut { get; set; }

        [JsonProperty(PropertyName = "FERME")]
        public bool IsFermetureExceptionnel { get; set; }

        [JsonProperty("DATE")]
        public DateTime? Date { get; set; }
        #endregion

        #region properties for display

        /// <summary>
        /// Horaire1, followed by a space and Horaire2 when Horaire2 is not null. A null Horaire2
        /// interpolates as nothing, while an empty one still adds the space.
        /// </summary>
        [JsonIgnore]
        public string HoraireDisplay => $"{Horaire1}{(Horaire2 != null ? " " + Horaire2 : null)}";

        /// <summary>
        /// Same text as HoraireDisplay, preceded by DayFormat and a space.
        /// </summary>
        [JsonIgnore]
        public string HoraireExceptionelDisplay => $"{DayFormat} {Horaire1}{(Horaire2 != null ? " " + Horaire2 : null)}";

        /// <summary>
        /// True only when Horaire2 has text; null and empty both give false.
        /// </summary>
        public bool IsHoraire2Visible => !string.IsNullOrEmpty(Horaire2);

        public bool IsToday
        {
            get
            {
                // Uses the device's local clock. Sunday maps to 7 rather than to DayOfWeek's 0, so
                // an entry with Order 7 counts as today on Sundays.
                switch (DateTime.Now.DayOfWeek)
                {
                    case DayOfWeek.Monday: return Order == 1;
                    case DayOfWeek.Tuesday: return Order == 2;
                    case DayOfWeek.Wednesday: return Order == 3;
                    case DayOfWeek.Thursday: return Order == 4;
                    case DayOfWeek.Friday: return Order == 5;
                    case DayOfWeek.Saturday: return Order == 6;
                    case DayOfWeek.Sunday: return Order == 7;
                    default: return false;
                }
            }
        }
        #endregion
    }
}
