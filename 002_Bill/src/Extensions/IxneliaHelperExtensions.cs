using System;
using System.Linq;
using System.Net.NetworkInformation;
using Newtonsoft.Json;

namespace Bill.Extensions
{
    /// <summary>
    /// Extension for Specific IXNELIA
    /// </summary>
    public static class IxneliaHelperExtensions
    {
        /// <summary>
        /// This single shared fr-FR culture gives French day and month names to the formatters
        /// below.
        /// </summary>
        public static readonly System.Globalization.CultureInfo CurrentCulture = new System.Globalization.CultureInfo("fr-FR");

        /// <summary>
        /// Format un DateTime pour les listes Annonces et Evenements
        /// </summary>
        /// <param name="dateTime">DateTime</param>
        /// <returns>Le DateTime concertie en date formatée pour tous les élements détaillés</returns>
        public static string ToFormattedDateTime(this DateTime dateTime)
        {
            // \\h prints a literal h, for example "mardi 10 janvier 2017 à 14h05".
            return dateTime.ToString("dddd d MMMM yyyy à HH\\hmm", CurrentCulture);
        }

        /// <summary>
        /// Format un DateTime en Heure
        /// </summary>
        /// <param name="dateTime">DateTime</param>
        /// <returns>Le DateTime concertie en heure formatée pour tous les élements détaillés</returns>
        public static string ToFormattedTime(this DateTime dateTime)
        {
            // This gives "14h05". A new culture is created on each call instead of reusing
            // CurrentCulture.
            return dateTime.ToString("HH\\hmm", new System.Globalization.CultureInfo("fr-FR"));
        }

        /// <summary>
        /// Format un DateTime pour les fiches Annonces et Evenements
        /// </summary>
        /// <param name="dateTime">DateTime</param>
        /// <returns>Le DateTime concertie en date formatée pour tous les élements détaillés style 10 janv. 2017"</returns>
        public static string ToFormattedAbstractDate(this DateTime dateTime)
        {
            return dateTime.ToString("d MMM yyyy", CurrentCulture);
        }

        /// <summary>
        /// Format a DateTime pour tous les autres cas que les listes et les fiches d'Annonces ou d'Evenements
        /// </summary>
        /// <param name="dateTime">DateTime</param>
        /// <param name="displayYear">Affiche ou non l'annee</param>
        /// <param name="displayDay">Affiche ou non le numero du jour</param>
        /// <returns>Le DateTime convertie en date</returns>
        public static string ToFormattedDate(this DateTime dateTime, bool displayYear = true, bool displayDay = true)
        {
            // All flags true gives "10 janvier 2017"; displayDay=false and displayYear=false gives
            // "janvier".
            string format = "";
            if (displayDay)
                format += "d ";
            format += "MMMM";
            if (displayYear)
                format += " yyyy";
            return dateTime.ToString(format, CurrentCulture);
        }

        /// <summary>
        /// Format a DateTime pour afficher une date de manère longue
        /// </summary>
        /// <param name="dateTime">DateTime</param>
        /// <param name="displayYear">Affiche ou non l'annee</param>
        /// <param name="capitalizeFirstLetter">Mets ou non la premiere lettre de la date en majuscule</param>
        /// <returns>Le DateTime renvoyé en date de manière longue</returns>
        public static string ToFormattedLongDate(this DateTime dateTime, bool displayYear = true, bool capitalizeFirstLetter = false)
        {
            string format = "dddd d MMMM";
            if (displayYear) { format += " yyyy"; }
            var output = dateTime.ToString(format, CurrentCulture);
            // The French day names are lower case, so "mardi" becomes "Mardi" only when requested.
            return capitalizeFirstLetter ? output.FirstCharToUpper() : output;
        }

        /// <summary>
        /// Retourne une date abrégée
        /// </summary>
        /// <param name="dateTime">DateTime</param>
        /// <returns></returns>
        public static string ToFormattedShortDate(this DateTime dateTime)
        {
            return dateTime.ToString("dd/MM/yyyy", CurrentCulture);
        }

        /// <summary>
        /// Retourne le mois a partir d'une date
        /// </summary>
        /// <param name="dateTime">DateTime</param>
        /// <returns>Le mois</returns>
        public static string ToMonthName(this DateTime dateTime)
        {
            return dateTime.ToString("MMMM", CurrentCulture);
        }

        /// <summary>
        /// Transforme une string en DateTime
        /// </summary>
        /// <param name="DateMMyy">string</param>
        /// <returns>La date en DateTime</returns>
        public static DateTime ConvertMonthYearToDate(this string DateMMyy)
        {
            // The culture is cloned because the invariant culture is read-only and its calendar
            // cannot be changed.
            var culture = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.InvariantCulture.Clone();
            // Two-digit years then map into 2000-2099. "0325" gives March 1, 2025, and "9912"
            // gives December 2099. Input that is not exactly MMyy throws FormatException.
            culture.DateTimeFormat.Calendar.TwoDigitYearMax = 2099;
            return DateTime.ParseExact(DateMMyy, "MMyy", culture);

        }

        /// <summary>
        /// Configure la premiere lettre d'un mot en majuscule
        /// </summary>
        /// <param name="input">string</param>
        /// <returns>Le mot avec la premiere lettre Capitalisée</returns>
        public static string FirstCharToUpper(this string input)
        {
            if (string.IsNullOrWhiteSpace(input)) return input;
            // Only the first character is upper-cased, using the current culture; the rest stays
            // as is.
            return input.First().ToString().ToUpper() + input.Substring(1);
        }

        /// <summary>
        /// Transforme une date en mois/annee
        /// </summary>
        /// <param name="dateTime">Datetime</param>
        /// <returns>La date au format mois/annee</returns>
        public static string ToMonthYear(this DateTime dateTime)
        {
            return dateTime.ToString("MM/yy", new System.Globalization.CultureInfo("fr-FR"));
        }

        /// <summary>
        /// Permet de comparer deux objets sur n'importe quelles profondeurs.
        /// </summary>
        /// <typeparam name="T">Un type quelconque</typeparam>
        /// <param name="objectCompared">Objet comparé</param>
        /// <param name="objectToCompare">Objet comparateur</param>
        /// <returns>True si les deux objets sont égaux. False sinon.</returns>
        public static bool IsEqualWith<T>(this T objectCompared, T objectToCompare)
        {
            // Equality depends on what Json.NET serialises: ignored and private members are
            // skipped, and property order matters. Two nulls compare equal.
            var compared = JsonConvert.SerializeObject(objectCompared);
            var toCompare = JsonConvert.SerializeObject(objectToCompare);
            return compared == toCompare;
        }

        /// <summary>
        /// Permet de cloner n'importe quel type en profondeur.
        /// </summary>
        /// <typeparam name="T">Un type quelconque</typeparam>
        /// <param name="source">Object à cloner</param>
        /// <returns>Un nouvelle objet strictement égal en valeur mais la reférence mémoire est différente.</returns>
        public static T Clone<T>(this T source)
        {
            // The copy holds only serialised members; a type needs a usable constructor for
            // Json.NET to rebuild it.
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source));
        }

        /// <summary>
        /// format un objet en price avec devise et gestion des prix négatif.
        /// </summary>
        /// <param name="prix">Prix à convertir</param>
        /// <param name="nbDecimale">Nombre de décimale requises</param>
        /// <param name="devise">Devise requise</param>
        /// <param name="negatif">prix négatif ou non</param>
        /// <returns>chaine convertie du prix</returns>
        public static string ToGalmetroPriceString(this decimal prix, int nbDecimale, string devise, bool negatif)
        {
            // Out-of-range decimal counts fall back to 2.
            string format = (0 <= nbDecimale && nbDecimale <= 3) ? nbDecimale.ToString() : "2";
            // Integral amounts print with no decimals ("1 250 EUR"), others with nbDecimale
            // decimals ("1 250,50 EUR"). Thousands use the fr-FR group separator.
            string price = (prix.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture).IndexOf('.') >= 0) ?
                    prix.ToString("N" + format, System.Globalization.CultureInfo.CreateSpecificCulture("fr-FR")).Replace('.', ',') :
                    prix.ToString("N0", System.Globalization.CultureInfo.CreateSpecificCulture("fr-FR"));
            // The sign comes only from the flag, so a negative prix with negatif true prints two
            // minus signs.
            if (negatif)
            {
                return string.Format("-{0} {1}", price, devise);
            }
            return string.Format("{0} {1}", price, devise);
        }

        /// <summary>
        /// 12040 => 120.40
        /// </summary>
        /// <param name="price">Price en int</param>
        /// <returns>Le price en double</returns>
        public static decimal BankingToDouble(this int price)
        {
            // 12040 gives 120.40. Decimal division here is exact.
            return (decimal)price / 100;
        }

        /// <summary>
        /// 120.40 => 12040
        /// </summary>
        /// <param name="price">Price en double</param>
        /// <returns>Le price en int</returns>
        public static int DoubleToBanking(this decimal price)
        {
            // The cast truncates toward zero: 120.409 gives 12040, and -1.005 gives -100. Values
            // above about 21.4 million overflow int.
            return (int)(price * 100);
        }

        /// <summary>
        /// Melange une liste
        /// </summary>
        public static T[] Shuffle<T>(this T[] array)
        {
            // The seed comes from the clock, so two calls within the same tick shuffle
            // identically.
            var random = new Random((int)DateTime.Now.Ticks);
            for (int i = 0, n = array.Length; i < n; ++i)
            {
                // This is a Fisher-Yates shuffle: r is picked from i to n-1. The array is shuffled
                // in place and the same instance is returned.
                int r = i + random.Next(n - i);
                T t = array[r];
                array[r] = array[i];
                array[i] = t;
            }
            return array;
        }
    }
}
