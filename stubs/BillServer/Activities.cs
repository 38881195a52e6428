// Stand-in for the app's back end: coupons, games, queues, receipts and bills.
using System;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace BillServer
{
    public static partial class Services
    {
        static JObject Coupon(Ctx c) => ById(c.Store.Find(c.Session, "LISTE_BONS")?["LST_BONS"], "NUMERO_BON", c.S("NUMERO_BON"))
            ?? throw new Refus(30, "Ce bon est introuvable.");

        /// <summary>
        /// Loads a store coupon on the card, until its end date for a BR coupon (which must name its
        /// offer), else for its number of validation days.
        /// </summary>
        static JToken AddCoupon(Ctx c)
        {
            var bon = Coupon(c);
            var surCarte = (JObject)(c.CarteRequise["BONS_SUR_CARTE"] ??= new JObject());
            if (surCarte[(string)bon["NUMERO_BON"]] != null) throw new Refus(31, "Ce bon est déjà sur votre carte.");
            var br = (string)bon["TYPE_BON"] == "BR";
            if (br && c.S("ID_OFFRE") != (string)bon["ID_OFFRE"]) throw new Refus(30, "Cette offre est introuvable.");
            var fin = br ? (DateTime)bon["DATE_FIN_VALIDITE"] : new[] { DateTime.Today.AddDays((int)bon["NB_JOUR_VALIDATION_BON"]), (DateTime)bon["DATE_FIN_VALIDITE"] }.Min();
            surCarte[(string)bon["NUMERO_BON"]] = fin;
            return new JObject { ["NUMERO_BON"] = bon["NUMERO_BON"], ["DATE_FIN_VALIDITE"] = fin };
        }

        static JToken CheckCoupon(Ctx c)
        {
            var bon = Coupon(c);
            return new JObject { ["NUMERO_BON"] = bon["NUMERO_BON"], ["CODE_PRODUIT"] = c.S("CODE_PRODUIT"), ["VALIDITE"] = bon["EANS_ELIGIBLES"].Values<string>().Contains(c.S("CODE_PRODUIT")) };
        }

        /// <summary>The card's vouchers, each second validity line starting with its end date.</summary>
        static JToken Vouchers(Ctx c)
        {
            var info = c.Store.Find(c.Session, "LISTE_VOUCHER")?.DeepClone();
            foreach (var bon in info?["BONS"] ?? new JArray())
                bon["TEXTE_DATE_VALIDITE_LIGNE_2"] = $"{bon["DATE_FIN_VALIDITE"]:dd/MM/yyyy} {bon["TEXTE_DATE_VALIDITE_LIGNE_2"]}";
            return info;
        }

        /// <summary>Records the grid's numbers while the draw is open: as many distinct numbers as asked, within the grid.</summary>
        static JToken PlayWeko(Ctx c)
        {
            var weko = c.CarteRequise["GET_WEKOHOME"] ?? throw new Refus(30, "Aucun jeu en cours.");
            var grille = weko["GRILLE"];
            var numeros = c.Req["NUMEROS"]?.Values<string>().Select(n => int.TryParse(n, out var v) ? v : 0).ToList() ?? new System.Collections.Generic.List<int>();
            if ((string)grille["NUMERO_GRILLE"] != c.S("NO_GRILLE") || !(bool)grille["EST_JOUABLE"] || (int)weko["STATUT_TIRAGE_EN_COURS"] != 2)
                throw new Refus(31, "Cette grille ne peut plus être jouée.");
            if (numeros.Count != (int)weko["NOMBRE_NUMERO_A_JOUER"] || numeros.Distinct().Count() != numeros.Count || numeros.Any(n => n < 1 || n > (int)weko["TAILLE_GRILLE"]))
                throw new Refus(40, $"Choisissez {weko["NOMBRE_NUMERO_A_JOUER"]} numéros différents de 1 à {weko["TAILLE_GRILLE"]}.");
            grille["NUMEROS_JOUES"] = new JArray(numeros.Select(n => n.ToString()));
            grille["DATE_SAISIE"] = Now;
            return "OK";
        }

        static JToken Scratch(Ctx c)
        {
            var vignette = c.CarteRequise["GET_SCRATCHINGCARD"]?.SelectMany(g => g["VIGNETTES"]).OfType<JObject>().FirstOrDefault(v => (string)v["NO_VIGNETTE"] == c.S("NO_VIGNETTE"))
                ?? throw new Refus(30, "Cette vignette est introuvable.");
            if ((bool)vignette["EST_GRATTEE"] || (DateTime)vignette["DATE_LIMITE"] < DateTime.Now) throw new Refus(31, "Cette vignette ne peut plus être grattée.");
            vignette["EST_GRATTEE"] = true;
            return "OK";
        }

        static JObject Tombola(Ctx c, string id) =>
            ById(c.CarteRequise["GET_TOMBOLAHOME"]?["JEUX"], "ID", id) ?? throw new Refus(30, "Ce jeu est introuvable.");

        static JToken PlayTombola(Ctx c)
        {
            foreach (var id in c.Req["BULLETINS_A_JOUER"]?.Values<string>() ?? Enumerable.Empty<string>())
            {
                var jeu = c.CarteRequise["GET_TOMBOLAHOME"]?["JEUX"]?.FirstOrDefault(j => ById(j["BULLETINS"], "ID", id) != null) ?? throw new Refus(30, "Ce bulletin est introuvable.");
                var bulletin = ById(jeu["BULLETINS"], "ID", id);
                if ((bool)bulletin["EST_JOUE"] || (int)jeu["STATUT"] != 1 || (DateTime)jeu["DATE_TIRAGE"] <= DateTime.Now) throw new Refus(31, "Ce bulletin ne peut plus être joué.");
                bulletin["EST_JOUE"] = true;
                if (jeu["BULLETINS"].All(b => (bool)b["EST_JOUE"])) jeu["STATUT"] = 4;
            }
            return "OK";
        }

        /// <summary>Whether the draw has taken place (its date is past); if so, the game's result is drawn.</summary>
        static JToken TombolaDrawn(Ctx c) => new JObject { ["EST_TIRE"] = Draw(Tombola(c, c.S("ID_JEU"))) };

        /// <summary>The card's raffles, each drawn once its date is past.</summary>
        static JToken Tombolas(Ctx c)
        {
            foreach (var jeu in c.Carte?["GET_TOMBOLAHOME"]?["JEUX"] ?? new JArray()) Draw(jeu);
            return c.Carte?["GET_TOMBOLAHOME"];
        }

        /// <summary>
        /// Draws a game whose date is past, once: its played tickets are checked against each prize's
        /// drawn numbers, a prize then holding the card's own winning tickets (and as many of it won),
        /// and the result awaits its reveal (or the game ends unplayed).
        /// </summary>
        static bool Draw(JToken jeu)
        {
            var drawn = (DateTime)jeu["DATE_TIRAGE"] <= DateTime.Now;
            if (drawn && ((int)jeu["STATUT"] == 1 || (int)jeu["STATUT"] == 4))
            {
                var played = jeu["BULLETINS"].Where(b => (bool)b["EST_JOUE"]).Select(b => (int)b["NUMERO"]).ToList();
                foreach (var lot in jeu["LOTS"])
                {
                    var won = lot["NUMEROS_GAGNANTS"].Values<int>().Intersect(played).ToList();
                    lot["NUMEROS_GAGNANTS"] = new JArray(won);
                    lot["EST_GAGNE"] = won.Any();
                    if (won.Any()) lot["QUANTITE"] = won.Count;
                }
                jeu["EST_GAGNANT"] = jeu["LOTS"].Any(l => (bool)l["EST_GAGNE"]);
                jeu["STATUT"] = played.Count > 0 ? 2 : 6;
            }
            return drawn;
        }

        static JToken RevealTombola(Ctx c)
        {
            var jeu = Tombola(c, c.S("ID_JEU"));
            if ((int)jeu["STATUT"] != 2) throw new Refus(31, "Le résultat de ce jeu n'est pas à découvrir.");
            jeu["STATUT"] = (bool)jeu["EST_GAGNANT"] ? 3 : 5;
            return "OK";
        }

        /// <summary>
        /// The store's queues and the device's tickets there. A ticket's wait runs down with time:
        /// alerted 2 minutes before its turn, called at its turn, finished 10 minutes later.
        /// </summary>
        static JToken FilesAttente(Ctx c)
        {
            var files = (JObject)c.Store.Find(c.Session, "GET_FILES_AND_TICKET_ATTENTE")?.DeepClone() ?? new JObject { ["FILES"] = new JArray() };
            var tickets = new JArray();
            foreach (var t in (c.Session?["TICKETS_FILE"] ?? new JArray()).Where(t => ById(files["FILES"], "ID", (string)t["ID_FILE"]) != null))
            {
                var minutes = (int)t["MINUTES"];
                var left = minutes - (DateTime.Now - (DateTime)t["RESERVE_A"]).TotalMinutes;
                var status = t["ANNULE_A"] != null ? 4 : left <= -10 ? 3 : left <= 0 ? 2 : left <= 2 ? 1 : 0;
                tickets.Add(new JObject
                {
                    ["ID"] = t["ID"], ["NUMERO"] = t["NUMERO"], ["ID_FILE"] = t["ID_FILE"], ["NOM_FILE"] = t["NOM_FILE"], ["STATUT"] = status,
                    ["NB_MINUTES_RESTANTES"] = (int)Math.Ceiling(Math.Max(left, 0)),
                    ["NB_PERSONNES_RESTANTES"] = minutes == 0 ? 0 : (int)Math.Ceiling(Math.Max(left, 0) * (int)t["PERSONNES"] / minutes),
                    ["DATE_TERMINE"] = status == 4 ? t["ANNULE_A"] : status == 3 ? ((DateTime)t["RESERVE_A"]).AddMinutes(minutes + 10) : null,
                });
            }
            files["TICKETS"] = tickets;
            files["EVALUER"] = tickets.Any(t => (int)t["STATUT"] == 3 && !((bool?)ById(c.Session["TICKETS_FILE"], "ID", (string)t["ID"])["EVALUE"] ?? false));
            return files;
        }

        static JToken ReserveTicket(Ctx c)
        {
            if (c.Session == null) throw new Refus(1, "Session inconnue.");
            var file = ById(c.Store.Find(c.Session, "GET_FILES_AND_TICKET_ATTENTE")?["FILES"], "ID", c.S("ID_FILE")) ?? throw new Refus(30, "Cette file d'attente est introuvable.");
            if (!(bool)file["EST_OUVERTE"]) throw new Refus(31, "Cette file d'attente est fermée.");
            var tickets = (JArray)(c.Session["TICKETS_FILE"] ??= new JArray());
            var current = (JArray)FilesAttente(c)["TICKETS"];
            if (current.Any(t => (string)t["ID_FILE"] == c.S("ID_FILE") && (int)t["STATUT"] < 3)) throw new Refus(31, "Vous avez déjà un ticket pour cette file.");
            var ticket = new JObject
            {
                ["ID"] = Guid.NewGuid().ToString("N"), ["NUMERO"] = $"{((string)file["NOM"])[0]}{(int)(file["DERNIER_NUMERO"] = ((int?)file["DERNIER_NUMERO"] ?? 0) + 1):D3}",
                ["ID_FILE"] = file["ID"], ["NOM_FILE"] = file["NOM"], ["ID_TYPE_RDV"] = c.S("ID_TYPE_RDV"), ["RESERVE_A"] = Now,
                ["MINUTES"] = file["PROCHAIN_CRENEAU"], ["PERSONNES"] = file["NOMBRE_PERSONNES"],
            };
            tickets.Add(ticket);
            file["NOMBRE_PERSONNES"] = (int)file["NOMBRE_PERSONNES"] + 1;
            file["PROCHAIN_CRENEAU"] = (int)file["PROCHAIN_CRENEAU"] + ((int?)file["MINUTES_PAR_PERSONNE"] ?? 3);
            return new JObject { ["ID"] = ticket["ID"], ["ID_FILE"] = file["ID"], ["NB_MINUTES_RESTANTES"] = ticket["MINUTES"], ["STATUT"] = 0 };
        }

        static JToken CancelTicket(Ctx c)
        {
            var shown = ById(FilesAttente(c)["TICKETS"], "ID", c.S("ID"));
            if (shown == null || (int)shown["STATUT"] >= 3) throw new Refus(31, "Ce ticket ne peut plus être annulé.");
            ById(c.Session["TICKETS_FILE"], "ID", c.S("ID"))["ANNULE_A"] = Now;
            var file = ById(c.Store.Find(c.Session, "GET_FILES_AND_TICKET_ATTENTE")["FILES"], "ID", (string)shown["ID_FILE"]);
            file["NOMBRE_PERSONNES"] = Math.Max(0, (int)file["NOMBRE_PERSONNES"] - 1);
            file["PROCHAIN_CRENEAU"] = Math.Max(0, (int)file["PROCHAIN_CRENEAU"] - ((int?)file["MINUTES_PAR_PERSONNE"] ?? 3));
            return null;
        }

        /// <summary>Rates the service of the finished tickets not yet rated (note 1 to 5); the store keeps the reviews.</summary>
        static JToken RateQueue(Ctx c)
        {
            var note = (int?)c.Req["NOTE"] ?? 0;
            if (note < 1 || note > 5) throw new Refus(40, "La note doit aller de 1 à 5.");
            var finished = FilesAttente(c)["TICKETS"].Where(t => (int)t["STATUT"] == 3).Select(t => ById(c.Session["TICKETS_FILE"], "ID", (string)t["ID"]))
                .Where(t => !((bool?)t["EVALUE"] ?? false)).ToList();
            if (finished.Count == 0) throw new Refus(31, "Aucun passage à évaluer.");
            finished.ForEach(t => t["EVALUE"] = true);
            ((JArray)(c.Magasin["AVIS_FILES"] ??= new JArray())).Add(new JObject { ["NOTE"] = note, ["AVIS"] = c.S("AVIS"), ["DATE"] = Now });
            return null;
        }

        /// <summary>The card's receipts, each with its printed view and what can still be billed (1: whole only, 2: whole or some, 3: the rest).</summary>
        static JToken TicketDetails(Ctx c)
        {
            var details = (JObject)c.CarteRequise["GET_TICKET_DETAILS"]?.DeepClone() ?? new JObject();
            foreach (var d in details.PropertyValues())
            {
                var items = d["UnbilledItems"].Concat(d["BilledItems"]).ToList();
                d["TicketCanBeBilled"] = d["UnbilledItems"].Any();
                d["BillType"] = d["BilledItems"].Any() ? 3 : items.Count == 1 ? 1 : 2;
                d["TicketView"] = $"<html><body><h3>{WebUtility.HtmlEncode((string)c.Store.Magasins[(string)d["TicketStoreId"]]?["MON_MAGASIN"]?["NOM_MAGASIN"])}</h3><p>{d["TicketDate"]:dd/MM/yyyy HH:mm}</p><table>"
                    + string.Concat(items.Select(i => $"<tr><td>{i["ItemQuantity"]} x {WebUtility.HtmlEncode((string)i["ItemText"])}</td><td>{Pages.Euros((decimal)i["ItemPrice"] * (decimal)i["ItemQuantity"])}</td></tr>"))
                    + $"</table><p>Total : {Pages.Euros(items.Sum(i => (decimal)i["ItemPrice"] * (decimal)i["ItemQuantity"]))}</p></body></html>";
            }
            return details;
        }

        /// <summary>Bills the whole receipt or the chosen unbilled items to the given address, and adds the bill to the receipt.</summary>
        static JToken RequestBill(Ctx c)
        {
            var carte = c.CarteRequise;
            var ticketId = (string)c.Req["Ticket"]?["TicketId"];
            var detail = carte["GET_TICKET_DETAILS"]?[ticketId ?? ""] ?? throw new Refus(30, "Ce ticket est introuvable.");
            var wanted = c.Req["ItemsToBill"]?.Select(i => (string)i["ItemId"]).ToList();
            var items = detail["UnbilledItems"].Where(i => (bool?)c.Req["FullBilling"] == true || wanted?.Contains((string)i["ItemId"]) == true).ToList();
            if (items.Count == 0) throw new Refus(40, "Aucun article à facturer.");
            items.ForEach(i => { i.Remove(); ((JArray)detail["BilledItems"]).Add(i); });
            var number = $"F{detail["TicketStoreId"]}-{((JObject)(carte["FACTURES"] ??= new JObject())).Count + 1:D4}";
            carte["COORDONNEES"] = c.Req["RequesterInformation"]?.DeepClone();
            carte["FACTURES"][number] = new JObject { ["BillNumber"] = number, ["TicketId"] = ticketId, ["Date"] = Now, ["Coordonnees"] = carte["COORDONNEES"], ["Items"] = new JArray(items) };
            var ticket = carte["GET_TICKETS"].SelectMany(l => l["Tickets"]).First(t => (string)t["TicketId"] == ticketId);
            ((JArray)(ticket["Factures"] ??= new JArray())).Add(new JObject { ["BillNumber"] = number, ["BillStoreId"] = detail["TicketStoreId"], ["BillCopyAvailable"] = true });
            return new JObject { ["Billed"] = true };
        }

        static JToken BillCopy(Ctx c)
        {
            var bill = c.CarteRequise["FACTURES"]?[c.S("BillId") ?? ""] ?? throw new Refus(30, "Cette facture est introuvable.");
            var to = bill["Coordonnees"];
            var lines = new[] { $"Facture {bill["BillNumber"]} du {(DateTime)bill["Date"]:dd/MM/yyyy}", $"{to?["BillName"]}", $"{to?["BillAddress"]} {to?["BillCP"]} {to?["BillCity"]}", "" }
                .Concat(bill["Items"].Select(i => $"{i["ItemQuantity"]} x {i["ItemText"]} : {Pages.Euros((decimal)i["ItemPrice"] * (decimal)i["ItemQuantity"], "EUR")}"))
                .Append($"Total : {Pages.Euros(bill["Items"].Sum(i => (decimal)i["ItemPrice"] * (decimal)i["ItemQuantity"]), "EUR")}");
            return new JObject { ["CopyPDF"] = Convert.ToBase64String(Pages.Pdf(lines)) };
        }
    }
}
