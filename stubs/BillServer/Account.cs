// Stand-in for the app's back end: the account, card, e-mail, young-people pass and payment-phone services.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace BillServer
{
    public static partial class Services
    {
        const int MaxEssais = 3;
        static readonly string[] AccountFields = { "CIVILITE_CODE", "NOM", "PRENOM", "DATE_NAISSANCE", "ADRESSE_NUMERO", "ADRESSE", "ADRESSE_COMPLEMENT",
            "CODE_POSTAL", "VILLE", "PAYS_CODE", "TELEPHONE_FIXE", "TELEPHONE_PORTABLE", "EMAIL" };

        /// <summary>51: badly formed address; 50: an address that cannot exist (reserved top-level domain).</summary>
        static void CheckEmail(string email)
        {
            if (email == null || !Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[a-zA-Z]{2,}$"))
                throw new Refus(51, "Le format de l'adresse e-mail est invalide.");
            if (new[] { "invalid", "test", "example", "localhost" }.Contains(email.Split('.').Last().ToLowerInvariant()))
                throw new Refus(50, "Cette adresse e-mail n'existe pas.");
        }

        /// <summary>
        /// The card password check: HASH = SHA-512 of card number + password + DATE's digits
        /// (yyyyMMddHHmmssfff), as hex (any case) or base64. A wrong one costs a try; none left
        /// blocks the card.
        /// </summary>
        static JObject CheckCardPassword(Ctx c)
        {
            var numero = c.S("NUMERO_CARTE_FIDELITE");
            var carte = c.Store.Cartes[numero ?? ""] as JObject ?? throw new Refus(20, "Ce numéro de carte de fidélité est inconnu.");
            var essais = (int?)carte["ESSAIS_RESTANTS"] ?? MaxEssais;
            if (essais <= 0) throw new Refus(22, "Votre carte est bloquée : contactez l'accueil de votre magasin.", new JObject { ["ESSAIS_RESTANTS"] = 0 });
            var digits = Regex.Replace(c.S("DATE") ?? "", @"\D", "");
            var hash = SHA512.HashData(Encoding.UTF8.GetBytes(numero + (string)carte["MOT_DE_PASSE"] + digits));
            var sent = c.S("HASH") ?? "";
            if (!sent.Equals(Convert.ToHexString(hash), StringComparison.OrdinalIgnoreCase) && sent != Convert.ToBase64String(hash))
            {
                carte["ESSAIS_RESTANTS"] = --essais;
                throw new Refus(21, $"Code secret incorrect, il vous reste {essais} essai(s).", new JObject { ["NUMERO_CARTE_FIDELITE"] = numero, ["ESSAIS_RESTANTS"] = essais });
            }
            carte["ESSAIS_RESTANTS"] = MaxEssais;
            return carte;
        }

        static JObject Optins(JObject compte) => new JObject
        {
            ["OptinSms"] = compte["CSTSMS"], ["OptinMail"] = compte["CSTMAIL"], ["OptinCom"] = compte["CSTPRF"], ["PhoneNumber"] = compte["TELEPHONE_PORTABLE"],
        };

        /// <summary>
        /// Links a card to the device after the password check; a card without e-mail needs one
        /// (code 50 with the card's opt-ins) before it is linked.
        /// </summary>
        static JToken RegisterCard(Ctx c)
        {
            if (c.Session == null) throw new Refus(1, "Session inconnue.");
            var carte = CheckCardPassword(c);
            var compte = (JObject)carte["MON_COMPTE_INFORMATIONS"];
            if (string.IsNullOrEmpty((string)compte["EMAIL"]))
            {
                if (c.S("EMAIL") == null)
                    throw new Refus(50, "Une adresse e-mail est nécessaire pour utiliser votre carte.", new JObject { ["OPTINS_ENCARTEMENT"] = Optins(compte) });
                CheckEmail(c.S("EMAIL"));
                compte["EMAIL"] = c.S("EMAIL");
                ApplyOptins(compte, c.Req["OPTINS"]);
            }
            c.Session["NO_CARTE"] = c.S("NUMERO_CARTE_FIDELITE");
            return new JObject
            {
                ["NUMERO_CARTE_FIDELITE"] = c.S("NUMERO_CARTE_FIDELITE"), ["ESSAIS_RESTANTS"] = carte["ESSAIS_RESTANTS"],
                ["REFERENTIELS"] = Server.Referentials(c, c.Req["LISTE_REFERENTIEL"] as JObject), ["OPTINS_ENCARTEMENT"] = Optins(compte),
            };
        }

        static void ApplyOptins(JObject compte, JToken optins)
        {
            if (optins == null) return;
            compte["CSTSMS"] = (bool?)optins["OptinSms"] ?? false;
            compte["CSTMAIL"] = (bool?)optins["OptinMail"] ?? false;
            compte["CSTPRF"] = (bool?)optins["OptinCom"] ?? false;
        }

        static JToken RemoveCard(Ctx c)
        {
            c.CarteRequise.Remove("REFRESH_TOKEN");
            c.Session["NO_CARTE"] = null;
            return new JObject { ["CR"] = 0, ["MSGERR"] = null, ["CRC"] = 0, ["DONNEES"] = Server.Referentials(c, c.Req["LISTE_REFERENTIEL"] as JObject) };
        }

        static JToken ModifyAccount(Ctx c)
        {
            var compte = (JObject)c.CarteRequise["MON_COMPTE_INFORMATIONS"];
            if (!string.IsNullOrEmpty(c.S("EMAIL")) && c.S("EMAIL") != (string)compte["EMAIL"]) CheckEmail(c.S("EMAIL"));
            foreach (var field in AccountFields.Where(f => c.Req[f] != null))
                compte[field] = c.Req[field];
            return null;
        }

        /// <summary>Refuses a secret code that is not 4 digits, repeats one digit, runs in sequence or is the birth year.</summary>
        static JToken CheckSecretCode(Ctx c)
        {
            var code = c.S("CODE_SECRET") ?? "";
            var steps = code.Zip(code.Skip(1), (a, b) => b - a).Distinct().ToList();
            if (!Regex.IsMatch(code, @"^\d{4}$") || steps.Count == 1 && Math.Abs(steps[0]) <= 1 || code == ((DateTime?)c.Req["DATE_NAISSANCE"])?.Year.ToString())
                throw new Refus(40, "Ce code secret est trop simple.");
            return null;
        }

        /// <summary>Creates a card (EAN-13 number with its check digit) and its account; answers the number.</summary>
        static JToken CreateCard(Ctx c)
        {
            CheckEmail(c.S("EMAIL"));
            CheckSecretCode(c);
            var serial = c.Store.Cartes.Count + 1;
            var body = (string)c.Store.Global["PREFIXE_CARTE"] + serial.ToString("D5");
            var sum = body.Select((d, i) => (d - '0') * (i % 2 == 0 ? 1 : 3)).Sum();
            var numero = body + (10 - sum % 10) % 10;
            var compte = (JObject)c.Store.Global["COMPTE_NOUVEAU"].DeepClone();
            foreach (var field in AccountFields.Where(f => c.Req[f] != null)) compte[field] = c.Req[field];
            compte["CSTMAIL"] = c.Req["OPTIN_MAIL"]; compte["CSTSMS"] = c.Req["OPTIN_SMS"]; compte["CSTPRF"] = c.Req["OPTIN_PROFILAGE"];
            compte["EST_TICKET_DEMAT"] = c.Req["OPTIN_TICKET_DEMAT"];
            c.Store.Cartes[numero] = new JObject { ["MOT_DE_PASSE"] = c.S("CODE_SECRET"), ["MON_COMPTE_INFORMATIONS"] = compte };
            return numero;
        }

        static JToken SetOptins(Ctx c)
        {
            var compte = (JObject)c.CarteRequise["MON_COMPTE_INFORMATIONS"];
            if (c.S("Email") != null) { CheckEmail(c.S("Email")); compte["EMAIL"] = c.S("Email"); }
            ApplyOptins(compte, c.Req);
            return null;
        }

        static JToken DenyEmail(Ctx c)
        {
            c.CarteRequise["PCE_REFUS"] = ((int?)c.CarteRequise["PCE_REFUS"] ?? 0) + 1;
            return null;
        }

        static JToken UpdateTicketDemat(Ctx c)
        {
            var compte = c.CarteRequise["MON_COMPTE_INFORMATIONS"];
            if (!(bool)compte["EST_TICKET_DEMAT_DISPO"]) throw new Refus(40, "Le ticket dématérialisé n'est pas disponible pour votre carte.");
            compte["EST_TICKET_DEMAT"] = (bool?)c.Req["IsTicketDematActivated"] ?? false;
            return null;
        }

        /// <summary>Reads an identity document: a JPEG, PNG or PDF is read as the card holder's identity, and refused past 25 years old.</summary>
        static JToken UploadIdentity(Ctx c)
        {
            var compte = c.CarteRequise["MON_COMPTE_INFORMATIONS"];
            var file = c.Files?.FirstOrDefault();
            var head = new byte[4];
            using (var s = file?.OpenReadStream() ?? Stream.Null) s.ReadExactly(head, 0, Math.Min(4, (int)(file?.Length ?? 0)));
            var readable = head[0] == 0xFF && head[1] == 0xD8 || head[0] == 0x89 && head[1] == 'P' || head[0] == '%' && head[1] == 'P';
            var born = (DateTime?)compte["DATE_NAISSANCE"];
            var status = !readable ? 2 : born == null || born.Value.AddYears(26) <= DateTime.Today ? 4 : 0;
            c.CarteRequise["PASS_JEUNES_DOCUMENT"] = status == 0 ? file.FileName : null;
            return new JObject
            {
                ["STATUT_ANALYSE"] = status,
                ["IDENTITE"] = readable ? new JObject { ["DATE_NAISSANCE"] = born, ["PRENOM"] = compte["PRENOM"], ["NOM"] = compte["NOM"], ["CIVILITE_CODE"] = compte["CIVILITE_CODE"] } : null,
            };
        }

        static JToken EnrollPassJeunes(Ctx c)
        {
            var compte = c.CarteRequise["MON_COMPTE_INFORMATIONS"];
            if ((int)compte["STATUT_CLUB_JEUNE"] != 1 || c.CarteRequise["PASS_JEUNES_DOCUMENT"]?.Type is not JTokenType.String)
                throw new Refus(40, "Votre carte ne peut pas rejoindre le pass jeunes.");
            foreach (var field in new[] { "PRENOM", "NOM", "DATE_NAISSANCE", "CIVILITE_CODE" })
                if (c.Req["DONNEES"]?[field] is JToken value && value.Type != JTokenType.Null) compte[field] = value;
            compte["STATUT_CLUB_JEUNE"] = 2;
            return "OK";
        }

        /// <summary>Sends a 4-digit code by SMS to a French mobile number (the SMS lands in the state's "sms" list).</summary>
        static JToken SendPhoneCode(Ctx c)
        {
            var numero = Numero(c);
            if (!Regex.IsMatch(numero, @"^(0|\+33)[67]\d{8}$")) throw new Refus(40, "Ce numéro de téléphone mobile est invalide.");
            var code = RandomNumberGenerator.GetInt32(10000).ToString("D4");
            c.CarteRequise["CODE_TELEPHONE"] = new JObject { ["NUMERO"] = numero, ["CODE"] = code, ["ESSAIS"] = MaxEssais };
            ((JArray)(c.Store.Global["sms"] ??= new JArray())).Add(new JObject { ["NUMERO"] = numero, ["TEXTE"] = $"Votre code de validation : {code}" });
            return new JObject { ["CODE_VALIDE"] = true, ["MSGERR"] = null };
        }

        static JToken CheckPhoneCode(Ctx c)
        {
            var sent = c.CarteRequise["CODE_TELEPHONE"] ?? throw new Refus(40, "Aucun code n'a été envoyé.");
            var essais = (int)sent["ESSAIS"] - 1;
            var valid = essais >= 0 && (string)sent["NUMERO"] == Numero(c) && (string)sent["CODE"] == c.S("CODE");
            sent["ESSAIS"] = valid ? 0 : essais;
            if (valid) c.CarteRequise["MON_COMPTE_INFORMATIONS"]["TELEPHONE_PORTABLE"] = Numero(c);
            return new JObject { ["CODE_VALIDE"] = valid, ["MSGERR"] = valid ? null : essais > 0 ? "Code incorrect." : "Trop d'essais : demandez un nouveau code." };
        }

        /// <summary>The phone number sent, without the spaces of the app's input mask.</summary>
        static string Numero(Ctx c) => Regex.Replace(c.S("NUMERO_TELEPHONE") ?? "", @"\s", "");

        static JToken VerifyCardForPayment(Ctx c)
        {
            var carte = CheckCardPassword(c);
            carte["REFRESH_TOKEN"] = Guid.NewGuid().ToString("N");
            return new JObject { ["REFRESH_TOKEN"] = carte["REFRESH_TOKEN"] };
        }

        /// <summary>The card as a wallet pass: a zip holding pass.json with the card number as barcode.</summary>
        static JToken Passbook(Ctx c)
        {
            var compte = c.CarteRequise["MON_COMPTE_INFORMATIONS"];
            var pass = new JObject
            {
                ["formatVersion"] = 1, ["serialNumber"] = c.Session["NO_CARTE"], ["description"] = "Carte de fidélité",
                ["storeCard"] = new JObject { ["primaryFields"] = new JArray(new JObject { ["key"] = "titulaire", ["value"] = $"{compte["PRENOM"]} {compte["NOM"]}" }) },
                ["barcode"] = new JObject { ["format"] = "PKBarcodeFormatEAN13", ["message"] = c.Session["NO_CARTE"] },
            };
            using var zipped = new MemoryStream();
            using (var zip = new ZipArchive(zipped, ZipArchiveMode.Create))
            using (var w = new StreamWriter(zip.CreateEntry("pass.json").Open()))
                w.Write(pass.ToString());
            return new JValue(zipped.ToArray());
        }

        /// <summary>The billing address built from the account, until the card holder gives another.</summary>
        static JObject Coordonnees(JObject carte)
        {
            var compte = carte["MON_COMPTE_INFORMATIONS"];
            return new JObject
            {
                ["BillName"] = $"{compte["PRENOM"]} {compte["NOM"]}".Trim(), ["BillAddress"] = $"{compte["ADRESSE_NUMERO"]} {compte["ADRESSE"]}".Trim(),
                ["BillCP"] = compte["CODE_POSTAL"], ["BillCity"] = compte["VILLE"], ["BillEmail"] = compte["EMAIL"],
            };
        }

        /// <summary>
        /// The purchases dashboard: the children of the asked category (0 = top), each with its
        /// monthly amounts (purchases of its subtree, filtered by the asked characteristic), their
        /// share of the asked category's total, and its own children (LISTE_CATEGORIES_SOUS_ENFANT,
        /// shares of that child's total).
        /// </summary>
        static JToken Budget(Ctx c)
        {
            var budget = c.CarteRequise["BUDGET"] ?? throw new Refus(30, "Aucun achat n'est enregistré sur votre carte.");
            var categories = budget["CATEGORIES"].Children<JObject>().ToList();
            int filter = (int?)c.Req["ID_CARACTERISTIQUE"] ?? 0, months = budget["CONFIGURATION"]["LISTE_INDEX"].Count();
            bool Under(JObject cat, int ancestor) => cat != null && ((int)cat["ID"] == ancestor || Under(categories.FirstOrDefault(p => (int)p["ID"] == (int?)cat["PARENT"]), ancestor));
            decimal[] Amounts(int id) => Enumerable.Range(0, months).Select(m => budget["ACHATS"].Where(a => (int)a["MOIS"] == m
                && (id == 0 || Under(categories.FirstOrDefault(p => (int)p["ID"] == (int)a["CATEGORIE"]), id))
                && (filter == 0 || a["CARACTERISTIQUES"].Values<int>().Contains(filter))).Sum(a => (decimal)a["MONTANT"])).ToArray();
            JObject Line(JObject cat, decimal[] total, bool withChildren = false)
            {
                var amounts = Amounts((int)cat["ID"]);
                var line = new JObject
                {
                    ["ID"] = cat["ID"], ["LIBELLE"] = cat["LIBELLE"], ["COULEUR"] = cat["COULEUR"], ["LISTE_MONTANT"] = new JArray(amounts),
                    ["LISTE_PCT"] = new JArray(amounts.Select((a, m) => total[m] == 0 ? 0L : (long)Math.Round(100 * a / total[m]))),
                    ["CONTIENT_SOUS_CATEGORIES"] = categories.Any(p => (int?)p["PARENT"] == (int)cat["ID"]),
                };
                if (withChildren)
                    line["LISTE_CATEGORIES_SOUS_ENFANT"] = new JArray(categories.Where(p => (int?)p["PARENT"] == (int)cat["ID"]).Select(p => Line(p, amounts)));
                return line;
            }
            int asked = (int?)c.Req["ID_CATEGORIE"] ?? 0;
            var current = categories.FirstOrDefault(p => (int)p["ID"] == asked);
            var parent = categories.FirstOrDefault(p => (int)p["ID"] == (int?)current?["PARENT"]);
            var totalAsked = Amounts(asked);
            return new JObject
            {
                ["CONFIGURATION"] = budget["CONFIGURATION"].DeepClone(),
                ["CATEGORIES_ENFANT"] = new JArray(categories.Where(p => ((int?)p["PARENT"] ?? 0) == asked).Select(p => Line(p, totalAsked, true))),
                ["CATEGORIE_COURANT"] = current == null ? null : Line(current, Amounts((int?)current["PARENT"] ?? 0)),
                ["CATEGORIE_PARENT"] = parent == null ? null : Line(parent, Amounts((int?)parent["PARENT"] ?? 0)),
            };
        }
    }
}
