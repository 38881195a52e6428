/*
 * Static lookup tables that turn two-letter country codes and numeric-string civility codes into
 * display labels for AccountPersonalData. Keys are typed as object but hold strings, so lookups
 * compare strings exactly and are case-sensitive.
 */
using System.Collections.Generic;

namespace Bill.Models.Compte
{
    public static class AccountPersonalDataReferentials
    {
        /// <summary>
        /// The setter is public, so replacing this dictionary changes every country reading.
        /// </summary>
        public static Dictionary<object, string> Countries { get; set; } = new Dictionary<object, string>()
        {
            {"DE", "ALLEMAGNE"},
            {"AD", "ANDORRE"},
            {"AT", "AUTRICHE"},
            {"BE", "BELGIQUE"},
            {"DK", "DANEMARK"},
            {"ES", "ESPAGNE"},
            {"FR", "FRANCE"},
            {"IT", "ITALIE"},
            {"LU", "LUXEMBOURG"},
            {"MU", "MAURICE"},
            {"MC", "MONACO"},
            {"NL", "PAYS-BAS"}
        };

        public static Dictionary<object, string> Genders { get; set; } = new Dictionary<object, string>()
        {
            {"1", "Mme"},
            {"2", "Mlle"},
            {"3", "M."}
        };
    }
}
