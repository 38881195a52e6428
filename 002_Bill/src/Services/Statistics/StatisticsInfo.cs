/*
 * Lists the app modules used for statistics and maps each one to the upper-case key string it is
 * reported under. Every enum member except None has an entry in ModuleKeysAssociations. An indexer
 * lookup for None therefore throws KeyNotFoundException.
 */
using System.Collections.Generic;

namespace Bill.Services.Statistics
{
    public static class StatisticsInfo
    {
        /// <summary>
        /// Values are set explicitly, so inserting a member does not renumber the others.
        /// </summary>
        public enum Modules
        {
            None = 0,
            Home = 1,
            Prospectus = 2,
            Promotions = 3,
            Coupons = 4,
            Account = 5,
            CreationFid = 6,
            Store = 7,
            SitesAndApps = 8,
            ListMemo = 9,
            Settings = 10,

            Market = 11,
            InfoProduct = 12,
            Tickets = 13,
            Weko = 14,
            Grattage = 15,
            Vouchers = 16,
            Culturel = 17,
            Scan = 18,
            ScanAchat = 19,
            Plans = 20,
            MaSelection = 21,
            FileAttente = 22,
            PaiementMobile = 23,
            Tombola = 24,
            PassJeunes = 25,
            SEARCHBAR_OUVERTURE_URL = 26
        };

        /// <summary>
        /// Keys differ from member names in places, e.g. Promotions is reported as "RAYONS" and
        /// Weko as "LOTO". A new module needs an entry here, or the indexer throws for it. The
        /// dictionary is static and shared by all callers.
        /// </summary>
        internal static Dictionary<Modules, string> ModuleKeysAssociations = new Dictionary<Modules, string>()
        {
            { Modules.Home, "ACCUEIL" },
            { Modules.Prospectus, "PROSPECTUS" },
            { Modules.Promotions, "RAYONS" },
            { Modules.Coupons, "BON_REDUCTION" },
            { Modules.Account, "MON_COMPTE" },
            { Modules.Store, "MAGASIN" },
            { Modules.SitesAndApps, "SITES_APPS" },
            { Modules.ListMemo, "LISTE_COURSES" },
            { Modules.Settings, "REGLAGES" },

            { Modules.Market, "MARCHE" },
            { Modules.InfoProduct, "INFO_PRODUIT" },
            { Modules.Tickets, "TICKETS_FACTURES" },
            { Modules.Weko, "LOTO" },
            { Modules.Grattage, "GRATTAGE" },
            { Modules.Vouchers, "BON_ACHAT" },
            { Modules.Culturel, "CULTUREL" },
            { Modules.Scan, "SCAN" },
            { Modules.ScanAchat, "VRAI_SCANACHAT" },
            { Modules.Plans, "PLANS" },
            { Modules.MaSelection, "MA_SELECTION" },
            { Modules.FileAttente, "FILE_ATTENTE" },
            { Modules.PaiementMobile, "PAIEMENT_MOBILE" },
            { Modules.Tombola, "TOMBOLA" },
            { Modules.PassJeunes, "PASS_JEUNES" },
            { Modules.SEARCHBAR_OUVERTURE_URL, "SEARCHBAR_OUVERTURE_URL" },
            { Modules.CreationFid, "CREATION_FID" },
        };
    }
}
