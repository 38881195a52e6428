// Stand-in for the app's back end: the ServiceDescriptor services (POST or GET /Mobile/api/Services/{CODE}).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace BillServer
{
    public static partial class Services
    {
        /// <summary>CRC services answered by one item of the looked-up data, chosen by a payload field.</summary>
        static readonly Dictionary<string, string> KeyFields = new Dictionary<string, string>
        {
            ["PROMOTIONS_INFOS_PRODUIT"] = "ID_PRODUIT", ["DETAIL_PROSPECTUS"] = "IdProspectus",
            ["GET_WEKOHISTORYDETAIL"] = "ID_TIRAGE", ["GET_TICKET_DETAILS"] = "TicketId",
        };

        /// <summary>CRC services whose data is computed rather than looked up.</summary>
        static readonly Dictionary<string, Func<Ctx, JToken>> Computed = new Dictionary<string, Func<Ctx, JToken>>
        {
            ["LISTE_SERVICES"] = ListeServices, ["HOME"] = Home, ["LISTE_BONS"] = Bons, ["LISTE_MEMO"] = Memo.Token,
            ["GET_SETTINGS"] = c => c.Session?["PARAMETRES"], ["GET_FILES_AND_TICKET_ATTENTE"] = FilesAttente,
            ["GET_ADDRESS_BILLING"] = c => c.CarteRequise["COORDONNEES"] ?? Coordonnees(c.CarteRequise),
            ["LISTE_VOUCHER"] = Vouchers,
            ["REQUEST_BILL"] = RequestBill, ["REQUEST_BILL_COPY"] = BillCopy, ["GET_TICKET_DETAILS"] = TicketDetails,
            ["GET_TOMBOLAHOME"] = Tombolas,
        };

        /// <summary>Services that write (or answer without CRC).</summary>
        static readonly Dictionary<string, Func<Ctx, JToken>> Writes = new Dictionary<string, Func<Ctx, JToken>>
        {
            ["MAJ_MAGASINS"] = MajMagasins, ["MAJ_DEVICE_PARAMETERS"] = DeviceParameters, ["ADD_STATS"] = AddStats,
            ["SCAN"] = Scan, ["SET_SETTINGS"] = SetSettings,
            ["AJOUTER_BON_IXNELIA"] = AddCoupon, ["AJOUTER_BON_FENMELIN"] = AddCoupon, ["VERIFIER_BON"] = CheckCoupon,
            ["SET_WEKOGRID"] = PlayWeko, ["SET_SCRATCHEDCARD"] = Scratch,
            ["TOMBOLA_PLAY_BULLETIN"] = PlayTombola, ["TOMBOLA_EST_TIRE"] = TombolaDrawn, ["TOMBOLA_GAME_REVEAL"] = RevealTombola,
            ["RESERVER_FILE_ATTENTE_TICKET"] = ReserveTicket, ["ANNULER_FILE_ATTENTE_TICKET"] = CancelTicket,
            ["EVALUER_FILE_ATTENTE_SERVICE"] = RateQueue,
            ["MON_COMPTE_ENREGISTRER_CARTE"] = RegisterCard, ["MON_COMPTE_SUPPRIMER_CARTE"] = RemoveCard,
            ["MON_COMPTE_MODIFIER_INFORMATIONS"] = ModifyAccount, ["MON_COMPTE_VERIFICATION_CODE"] = CheckSecretCode,
            ["MON_COMPTE_CREATION_CARTE"] = CreateCard, ["MON_COMPTE_VALIDER_EMAIL"] = c => { CheckEmail(c.S("EMAIL")); return null; },
            ["MON_COMPTE_RECUPERER_ACHAT"] = Budget, ["PASSBOOK_APPLE"] = Passbook,
            ["PCE_SET_OPTIN"] = SetOptins, ["PCE_DENY_EMAIL"] = DenyEmail, ["UPDATE_TICKET_DEMAT"] = UpdateTicketDemat,
            ["PASS_JEUNES_UPLOAD_DOCUMENT"] = UploadIdentity, ["PASS_JEUNES_UPDATE_IDENTITY_AND_ENROLL"] = EnrollPassJeunes,
            ["PAIEMENT_MOBILE_GENERER_CODE"] = SendPhoneCode, ["PAIEMENT_MOBILE_VALIDER_CODE"] = CheckPhoneCode,
            ["PAIEMENT_MOBILE_VERIFIER_CARTE"] = VerifyCardForPayment,
        };

        public static JToken Call(string code, Ctx c)
        {
            if (Writes.TryGetValue(code, out var write))
                return write(c);
            return CrcAnswer(code, c, (long?)c.Req["CRC"] ?? 0, (long?)c.Req["TIMESTAMP_DONNEE"]);
        }

        /// <summary>A CRC service's answer for this caller; each (token, service, key) is one client cache slot.</summary>
        public static JObject CrcAnswer(string code, Ctx c, long sentCrc, long? sentStamp)
        {
            if (c.Store.Global["SERVICES"]?[code] == null)
                throw new Refus(404, $"Service {code} inconnu.");
            string key = KeyFields.TryGetValue(code, out var field) ? c.S(field) : null;
            JToken data = Computed.TryGetValue(code, out var compute) ? compute(c) : c.Store.Find(c.Session, code);
            if (field != null)
                data = data?[key ?? ""] ?? throw new Refus(30, "Élément introuvable.");
            return c.Store.Answer($"{c.Token}|{code}|{key}", data, sentCrc, sentStamp);
        }

        static JObject ById(JToken list, string field, string value) =>
            list?.Children<JObject>().FirstOrDefault(o => string.Equals((string)o[field], value, StringComparison.OrdinalIgnoreCase));

        static string Now => DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");

        /// <summary>
        /// The service list: each known code with its URL, built from the caller's own host; a
        /// web page's code points at the page (with the caller's token).
        /// </summary>
        static JToken ListeServices(Ctx c) => new JArray(((JObject)c.Store.Global["SERVICES"]).Properties().Select(p => new JObject
        {
            ["CODE"] = p.Name,
            ["URL"] = p.Value.Type == JTokenType.String ? $"{c.BaseUrl}/{p.Value}{(((string)p.Value).Contains('?') ? '&' : '?')}jeton={c.Token}" : $"{c.BaseUrl}/Mobile/api/Services/{p.Name}",
            ["ACTIF"] = p.Value.Type == JTokenType.String || (bool)p.Value,
        }));

        /// <summary>The home page: the store's news plus what the store's market and the card's games hold.</summary>
        static JToken Home(Ctx c)
        {
            if (c.Session == null) throw new Refus(1, "Session inconnue.");
            var marche = c.Store.Find(c.Session, "LE_MARCHE");
            var produits = marche?["OFFRES"]?.SelectMany(o => o["PRODUITS"]).ToList() ?? new List<JToken>();
            var carte = c.Carte;
            var home = new JObject
            {
                ["PRODUIT_MARCHE"] = produits.FirstOrDefault()?.DeepClone(),
                ["NOMBRE_PRODUIT_MARCHE"] = produits.Count,
                ["RECETTE_DISPONIBLE"] = marche?["AFFICHAGE_ONGLET_RECETTES"] ?? false,
                ["CONSEIL_DISPONIBLE"] = marche?["CONSEILS"]?.Any() == true,
                ["ACTUALITE_LOCALE"] = c.Magasin?["ACTUALITES"]?.DeepClone(),
                ["LOTO_DISPONIBLE"] = carte?["GET_WEKOHOME"] != null,
                ["TOMBOLA_DISPONIBLE"] = carte?["GET_TOMBOLAHOME"]?["JEUX"]?.Any() == true,
                ["GRATTAGE_DISPONIBLE"] = carte?["GET_SCRATCHINGCARD"]?.Any() == true,
                ["SELECTION_DISPONIBLE"] = carte?["MA_SELECTION"] != null,
                ["STATUT_PCE_MAIL"] = carte == null ? null : PceStatus(carte),
            };
            if (c.Req["LISTE_REFERENTIEL"] is JObject asked)
                home["REFERENTIELS"] = Server.Referentials(c, asked);
            return home;
        }

        /// <summary>
        /// The e-mail collecting state: validated with an e-mail; otherwise step 1, step 2 once
        /// refused, blocked when the deadline has passed.
        /// </summary>
        static JObject PceStatus(JObject carte)
        {
            var days = (int)Math.Ceiling(((DateTime?)carte["PCE_DATE_LIMITE"] ?? DateTime.Today.AddDays(30)).Subtract(DateTime.Now).TotalDays);
            var state = !string.IsNullOrEmpty((string)carte["MON_COMPTE_INFORMATIONS"]["EMAIL"]) ? 4 : days < 0 ? 3 : ((int?)carte["PCE_REFUS"] ?? 0) > 0 ? 2 : 1;
            return new JObject { ["NB_JOURS"] = Math.Max(days, 0), ["ETAT"] = state };
        }

        /// <summary>The store's coupons, marked as loaded with the card's end dates, plus the card's personal coupons.</summary>
        static JToken Bons(Ctx c)
        {
            if (c.Store.Find(c.Session, "LISTE_BONS")?.DeepClone() is not JObject info) return null;
            var surCarte = c.Carte?["BONS_SUR_CARTE"] as JObject ?? new JObject();
            foreach (var bon in info["LST_BONS"].Children<JObject>())
                if (surCarte[(string)bon["NUMERO_BON"]] is JToken fin)
                {
                    bon["BON_CHARGE_SUR_CARTE"] = true;
                    bon["DATE_FIN_VALIDITE"] = fin;
                }
            foreach (var perso in c.Carte?["BONS_PERSONNELS"] ?? new JArray())
                ((JArray)info["LST_BONS"]).Add(perso.DeepClone());
            return info;
        }

        static JToken MajMagasins(Ctx c)
        {
            if (c.Session == null) throw new Refus(1, "Session inconnue.");
            var id = c.S("NO_MAGASIN");
            if (c.Store.Magasins[id ?? ""] == null) throw new Refus(2, $"Le magasin {id} est inconnu.");
            c.Session["NO_MAGASIN"] = id;
            return new JObject { ["CR"] = 0, ["MSGERR"] = null, ["CRC"] = 0, ["DONNEES"] = Server.Referentials(c, c.Req["LISTE_REFERENTIEL"] as JObject) };
        }

        /// <summary>Keeps the device's push token and ids; an opt-in sent (non-null) becomes the matching setting.</summary>
        static JToken DeviceParameters(Ctx c)
        {
            if (c.Session == null) throw new Refus(1, "Session inconnue.");
            foreach (var name in new[] { "MOBINAUT_ID", "NO_JETON_NOTIF", "CODE_SERVICE_NOTIF" })
                if (c.S(name) != null) c.Session[name] = c.S(name);
            // The app sends its opt-ins as Y/N and reads these settings as True/False.
            SetSetting(c, "NOTIFICATION_PROMO", c.S("OPTIN_COMM") == null ? null : (c.S("OPTIN_COMM") == "Y").ToString());
            SetSetting(c, "NOTIFICATION_JEU", c.S("OPTIN_JEUX") == null ? null : (c.S("OPTIN_JEUX") == "Y").ToString());
            return "OK";
        }

        static void SetSetting(Ctx c, string key, string value)
        {
            if (value == null) return;
            var list = (JArray)(c.Session["PARAMETRES"]["MSettings"] ??= new JArray());
            if (ById(list, "Key", key) is JObject param) param["Value"] = value;
            else list.Add(new JObject { ["Key"] = key, ["Value"] = value });
        }

        static JToken SetSettings(Ctx c)
        {
            if (c.Session == null) throw new Refus(1, "Session inconnue.");
            foreach (var param in c.Req["MSettings"]?.Children<JObject>() ?? Enumerable.Empty<JObject>())
                SetSetting(c, (string)param["Key"], (string)param["Value"]);
            return new JObject { ["CR"] = 0, ["MSGERR"] = null, ["CRC"] = 0, ["DONNEES"] = new JObject { ["MSettings"] = c.Session["PARAMETRES"]["MSettings"].DeepClone() } };
        }

        /// <summary>Counts each module's visits per day.</summary>
        static JToken AddStats(Ctx c)
        {
            var stats = (JObject)(c.Store.Global["STATISTIQUES"] ??= new JObject());
            foreach (var stat in c.Req["Statistics"]?.Children<JObject>() ?? Enumerable.Empty<JObject>())
            {
                var key = $"{((DateTime?)stat["Date"] ?? DateTime.Today):yyyy-MM-dd}|{stat["ModuleName"]}";
                stats[key] = ((int?)stats[key] ?? 0) + 1;
            }
            return null;
        }

        /// <summary>
        /// A scanned code: a product sheet (INFOS_PRODUIT) for a known EAN, the private-mode answer
        /// for the store's opening code, else a message that the product is unknown.
        /// </summary>
        static JToken Scan(Ctx c)
        {
            var code = c.S("Code") ?? throw new Refus(40, "Aucun code scanné.");
            var produit = c.Store.Global["PRODUITS"]?[code];
            var data = produit != null ? new JObject { ["Type"] = "INFOS_PRODUIT", ["Value"] = produit.DeepClone() }
                : code == (string)c.Magasin?["CODE_OUVERTURE_IXNELIA"] ? new JObject { ["Type"] = "OUVERTURE_IXNELIA:", ["Value"] = code }
                : new JObject { ["Type"] = "PRODUIT_INCONNU", ["Value"] = $"Le produit {code} n'est pas référencé dans votre magasin." };
            return new JObject { ["CR"] = 0, ["MSGERR"] = null, ["CRC"] = 0, ["DONNEES"] = data };
        }
    }
}
