// Stand-in for the mobile-payment platform (the VelraDor SDK's server, /VelraDor/api/), its card page and a till.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BillServer
{
    /// <summary>A refusal of the platform: 400 with {"Failure": name}.</summary>
    public class PaymentFailure : Exception
    {
        public PaymentFailure(string failure) : base(failure) { }
    }

    /// <summary>
    /// The payment platform. Its state lives in the store's "paiement" part: WALLETS (per card
    /// number: PIN, ESSAIS, BLOQUE, APPAREILS per fingerprint {CLE, PIN}, CARTES, BARCODE, TRANSACTIONS),
    /// UTILISATEURS (enrolled users), CODES (barcode → card and basket), PAIEMENTS, SAISIES (card pages)
    /// and BANQUE_ACCEPTE (the bank refuses unless a test sets it).
    /// </summary>
    public static class Payment
    {
        const string Api = "/VelraDor/api/";
        const int MaxEssais = 3;

        /// <summary>The platform's key for PIN blocks: one per run, as the SDK keeps it once read.</summary>
        static readonly RSA Key = RSA.Create(2048);

        /// <summary>The platform's public key, Base64 X.509 SubjectPublicKeyInfo.</summary>
        public static string PublicKey => Convert.ToBase64String(Key.ExportSubjectPublicKeyInfo());

        /// <summary>The bank pays (true) or refuses (false, the default of each fresh state).</summary>
        public static void SetBankAccepts(Store store, bool accepts) { lock (store.Lock) State(store)["BANQUE_ACCEPTE"] = accepts; }

        static JObject State(Store store) => (JObject)(store.State["paiement"] ??= new JObject
        {
            ["WALLETS"] = new JObject(), ["UTILISATEURS"] = new JObject(), ["CODES"] = new JObject(),
            ["PAIEMENTS"] = new JObject(), ["SAISIES"] = new JObject(), ["BANQUE_ACCEPTE"] = false,
        });

        /// <summary>The digits of a PIN block: RSA-OAEP (SHA-256) under the platform's key, then ISO 9564 format 1.</summary>
        public static string ReadPinBlock(string pinBlock)
        {
            try
            {
                var block = Key.Decrypt(Convert.FromBase64String(pinBlock ?? ""), RSAEncryptionPadding.OaepSHA256);
                var nibbles = block.SelectMany(b => new[] { b >> 4, b & 0xF }).ToArray();
                if (block.Length != 8 || nibbles[0] != 1 || nibbles[1] < 4 || nibbles[1] > 12 || nibbles.Skip(2).Take(nibbles[1]).Any(n => n > 9))
                    throw new PaymentFailure("SystemError");
                return string.Concat(nibbles.Skip(2).Take(nibbles[1]));
            }
            catch (Exception e) when (e is CryptographicException or FormatException)
            {
                throw new PaymentFailure("SystemError");
            }
        }

        class Call
        {
            public Store Store;
            public JObject State, Body;
            public string Fingerprint, BaseUrl;
            public JObject Wallet => State["WALLETS"].Children<JProperty>().Select(p => (JObject)p.Value).FirstOrDefault(w => w["APPAREILS"][Fingerprint ?? ""] != null);
            /// <summary>The wallet paired with the caller, usable.</summary>
            public JObject Paired => Wallet is JObject w ? (bool)w["BLOQUE"] ? throw new PaymentFailure("WalletBlocked") : w : throw new PaymentFailure("WalletDeleted");
            public string S(string name) => (string)Body[name];
            /// <summary>The store card's balance in cents (what it may pay of a basket).</summary>
            public int Solde(string card) => (int)(((decimal?)Store.Cartes[card]?["MON_COMPTE_INFORMATIONS"]?["SOLDE_CARTE_FIDELITE_NUMERIQUE"] ?? 0) * 100);
        }

        public static void Map(WebApplication app, Server server)
        {
            void Route(string method, string path, Func<Call, JToken> handler) =>
                app.MapMethods(Api + path, new[] { method }, http => Reply(http, server.Store, handler));
            Route("GET", "key", c => new JObject { ["PublicKey"] = PublicKey });
            Route("POST", "wallet/state", c => Status(c, c.S("CardNumber") is string no ? (JObject)c.State["WALLETS"][no] : c.Wallet));
            Route("POST", "user", Enrol);
            Route("POST", "wallet", c => Pair(c, create: true));
            Route("POST", "wallet/pairing", c => Pair(c, create: false));
            Route("POST", "wallet/pin", ChangePin);
            Route("GET", "paymethods", c => c.Paired["CARTES"]);
            Route("DELETE", "paymethods/{ref}", c => DeleteCard(c.Paired, PayMethod(c.Paired, c.S("ref"))));
            Route("PUT", "paymethods/{ref}/default", c => MakeDefault(c.Paired, PayMethod(c.Paired, c.S("ref"))));
            Route("POST", "paymethods/url", CardPageUrl);
            Route("POST", "paymethods/token", AddCard);
            Route("POST", "barcode", Barcode);
            Route("GET", "basket", Basket);
            Route("POST", "till/scan", TillScan);
            Route("POST", "payment", Pay);
            Route("POST", "payment/validation", BankValidation);
            Route("GET", "transactions", c => new JObject { ["Trs"] = c.Paired["TRANSACTIONS"].HasValues ? c.Paired["TRANSACTIONS"] : null });
            Route("DELETE", "wallet", RemoveWallet);
            app.MapMethods("/VelraDor/Pages/Carte", new[] { "GET", "POST" }, http => CardPage(http, server.Store));
            app.MapGet("/VelraDor/Pages/Carte/Fin", http => Html(http, "<h1>Carte enregistrée</h1>"));
        }

        /// <summary>Checks the request's signature, runs the handler under the state's lock and writes its answer.</summary>
        static async Task Reply(HttpContext http, Store store, Func<Call, JToken> handler)
        {
            var text = await new StreamReader(http.Request.Body).ReadToEndAsync();
            var fingerprint = http.Request.Headers["X-Device-Fingerprint"].FirstOrDefault();
            var signed = $"{http.Request.Method} {http.Request.Path.Value.Substring(Api.Length)}{http.Request.QueryString}\n{fingerprint}\n{text}";
            JToken answer;
            int status = 200;
            lock (store.Lock)
            {
                var c = new Call { Store = store, State = State(store), Fingerprint = fingerprint, BaseUrl = $"{http.Request.Scheme}://{http.Request.Host}" };
                try
                {
                    c.Body = text.TrimStart().StartsWith("{") ? JsonConvert.DeserializeObject<JObject>(text, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }) : new JObject();
                    foreach (var v in http.Request.RouteValues.Concat(http.Request.Query.Select(q => new System.Collections.Generic.KeyValuePair<string, object>(q.Key, q.Value.ToString()))))
                        c.Body[v.Key] = v.Value?.ToString();
                    var key = c.S("DeviceKey") ?? (string)c.Wallet?["APPAREILS"][fingerprint]["CLE"];
                    if (key != null && !Verify(key, signed, http.Request.Headers["X-Signature"].FirstOrDefault()))
                        throw new PaymentFailure("SystemError");
                    answer = handler(c);
                    if (answer == null) status = 204;
                }
                catch (PaymentFailure f)
                {
                    (status, answer) = (400, new JObject { ["Failure"] = f.Message });
                }
                catch (Exception e) when (e is JsonException or InvalidCastException or FormatException or ArgumentException or NullReferenceException)
                {
                    (status, answer) = (400, new JObject { ["Failure"] = "SystemError" });
                }
            }
            http.Response.StatusCode = status;
            if (answer == null) return;
            http.Response.ContentType = "application/json; charset=utf-8";
            await http.Response.WriteAsync(answer.ToString(Formatting.None));
        }

        /// <summary>SHA256withRSA (PKCS#1 v1.5) by the device key (Base64 X.509).</summary>
        static bool Verify(string deviceKey, string text, string signature)
        {
            try
            {
                using var rsa = RSA.Create();
                rsa.ImportSubjectPublicKeyInfo(Convert.FromBase64String(deviceKey), out _);
                return rsa.VerifyData(Encoding.UTF8.GetBytes(text), Convert.FromBase64String(signature ?? ""), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            }
            catch (Exception e) when (e is CryptographicException or FormatException)
            {
                return false;
            }
        }

        /// <summary>A wallet's card number.</summary>
        static string Name(JObject wallet) => ((JProperty)wallet.Parent).Name;

        static JObject Status(Call c, JObject wallet) => new JObject
        {
            ["Exists"] = wallet != null, ["Paired"] = wallet?["APPAREILS"][c.Fingerprint ?? ""] != null,
            ["Blocked"] = (bool?)wallet?["BLOQUE"] ?? false, ["PayMethodCount"] = wallet?["CARTES"].Count() ?? 0,
        };

        /// <summary>Only the card whose code the app's server checked (VERIFIER_CARTE's REFRESH_TOKEN) gets through.</summary>
        static string CheckedCard(Call c)
        {
            var no = c.S("CardNumber");
            if (no == null || c.Fingerprint == null || c.S("RefreshToken") == null || (string)c.Store.Cartes[no]?["REFRESH_TOKEN"] != c.S("RefreshToken"))
                throw new PaymentFailure("SystemError");
            return no;
        }

        static JToken Enrol(Call c)
        {
            var no = CheckedCard(c);
            c.State["UTILISATEURS"][no] = new JObject(c.Body.Properties().Where(p => p.Name is "Gender" or "FirstName" or "LastName" or "Email" or "Phone" or "BirthDate"));
            return new JObject();
        }

        /// <summary>Creates the card's wallet, or pairs this device with it once the user's PIN is right.</summary>
        static JToken Pair(Call c, bool create)
        {
            var no = CheckedCard(c);
            var wallet = (JObject)c.State["WALLETS"][no];
            var pin = ReadPinBlock(c.S("PinBlock"));
            if (create)
            {
                if (wallet != null || c.State["UTILISATEURS"][no] == null) throw new PaymentFailure("SystemError");
                wallet = new JObject { ["PIN"] = pin, ["ESSAIS"] = 0, ["BLOQUE"] = false, ["APPAREILS"] = new JObject(), ["CARTES"] = new JArray(), ["BARCODE"] = null, ["TRANSACTIONS"] = new JArray() };
                c.State["WALLETS"][no] = wallet;
            }
            else
            {
                if (wallet == null) throw new PaymentFailure("WalletDeleted");
                if ((bool)wallet["BLOQUE"]) throw new PaymentFailure("WalletBlocked");
                CheckPin(wallet, pin);
            }
            var devicePin = ReadPinBlock(c.S("DevicePinBlock"));
            foreach (var other in c.State["WALLETS"].Children<JProperty>()) ((JObject)other.Value["APPAREILS"]).Remove(c.Fingerprint);
            wallet["APPAREILS"][c.Fingerprint] = new JObject { ["CLE"] = c.S("DeviceKey"), ["PIN"] = devicePin, ["SECURITE"] = c.Body["Security"] };
            return Status(c, wallet);
        }

        /// <summary>A wrong PIN counts: the 1st and 2nd are told as trials, the 3rd blocks the wallet; a right one resets the count.</summary>
        static void CheckPin(JObject wallet, string pin)
        {
            if (pin == (string)wallet["PIN"]) { wallet["ESSAIS"] = 0; return; }
            var essais = (int)wallet["ESSAIS"] + 1;
            wallet["ESSAIS"] = essais;
            if (essais >= MaxEssais) wallet["BLOQUE"] = true;
            throw new PaymentFailure(essais >= MaxEssais ? "WalletBlocked" : "AuthenticationFailureTrial" + essais);
        }

        static JToken ChangePin(Call c)
        {
            var wallet = c.Paired;
            CheckPin(wallet, ReadPinBlock(c.S("OldPinBlock")));
            wallet["PIN"] = ReadPinBlock(c.S("NewPinBlock"));
            return new JObject();
        }

        static JObject PayMethod(JObject wallet, string reference) =>
            wallet["CARTES"].Children<JObject>().FirstOrDefault(m => (string)m["PayMethodRef"] == reference) ?? throw new PaymentFailure("SystemError");

        static JToken DeleteCard(JObject wallet, JObject card)
        {
            card.Remove();
            if ((bool)card["IsDefault"] && wallet["CARTES"].FirstOrDefault() is JObject first) first["IsDefault"] = true;
            return new JObject();
        }

        static JToken MakeDefault(JObject wallet, JObject card)
        {
            foreach (var m in wallet["CARTES"]) m["IsDefault"] = m == card;
            return new JObject();
        }

        /// <summary>The page where the user types a card for the caller's wallet.</summary>
        static JToken CardPageUrl(Call c)
        {
            var state = Guid.NewGuid().ToString("N");
            c.State["SAISIES"][state] = new JObject { ["WALLET"] = Name(c.Paired) };
            return new JObject { ["Url"] = $"{c.BaseUrl}/VelraDor/Pages/Carte?state={state}" };
        }

        /// <summary>Adds the card the page registered under the token.</summary>
        static JToken AddCard(Call c)
        {
            var wallet = c.Paired;
            var saisie = c.State["SAISIES"][c.S("State") ?? ""];
            if (saisie?["CARTE"] == null || (string)saisie["TOKEN"] != c.S("Token") || (string)saisie["WALLET"] != Name(wallet))
                throw new PaymentFailure("SystemError");
            saisie.Parent.Remove();
            saisie["CARTE"]["IsDefault"] = !wallet["CARTES"].HasValues;
            ((JArray)wallet["CARTES"]).Add(saisie["CARTE"]);
            return Status(c, wallet);
        }

        /// <summary>
        /// GET: a form for the card's number and expiry (MMyy). POST: a valid card is registered under
        /// a new token and the page ends on /VelraDor/Pages/Carte/Fin?state=…&amp;token=…, the URL the app intercepts.
        /// </summary>
        static async Task CardPage(HttpContext http, Store store)
        {
            var state = (string)http.Request.Query["state"];
            var form = http.Request.HasFormContentType ? await http.Request.ReadFormAsync() : null;
            string error = null, end = null;
            lock (store.Lock)
            {
                var saisie = State(store)["SAISIES"][state ?? ""];
                if (saisie == null) { http.Response.StatusCode = 404; return; }
                var numero = new string(((string)form?["numero"] ?? "").Where(char.IsDigit).ToArray());
                var expiration = (string)form?["expiration"] ?? "";
                if (form != null && (numero.Length != 16 || !DateTime.TryParseExact(expiration, "MMyy", null, System.Globalization.DateTimeStyles.None, out var month) || month.AddMonths(1) <= DateTime.Today))
                    error = "Numéro de carte ou date d'expiration invalide.";
                else if (form != null)
                {
                    saisie["TOKEN"] = Guid.NewGuid().ToString("N");
                    saisie["CARTE"] = new JObject
                    {
                        ["PayMethodRef"] = Guid.NewGuid().ToString("N"), ["Label"] = string.IsNullOrWhiteSpace(form["libelle"]) ? "Carte bancaire" : (string)form["libelle"],
                        ["MaskedAccountNumber"] = "XXXX XXXX XXXX " + numero.Substring(12), ["expirationDate"] = expiration, ["IsDefault"] = false,
                    };
                    end = $"{http.Request.Scheme}://{http.Request.Host}/VelraDor/Pages/Carte/Fin?state={state}&token={saisie["TOKEN"]}";
                }
            }
            if (end != null) { http.Response.Redirect(end); return; }
            await Html(http, "<h1>Ajouter une carte</h1>" + (error != null ? $"<p>{error}</p>" : "")
                + $"<form method=\"post\" action=\"/VelraDor/Pages/Carte?state={WebUtility.UrlEncode(state)}\"><label>Numéro de carte <input name=\"numero\"></label>"
                + "<label>Expiration (MMAA) <input name=\"expiration\"></label><label>Libellé <input name=\"libelle\"></label><button type=\"submit\">Valider</button></form>");
        }

        static Task Html(HttpContext http, string body)
        {
            http.Response.ContentType = "text/html; charset=utf-8";
            return http.Response.WriteAsync($"<!DOCTYPE html><html><head><meta charset=\"utf-8\"></head><body>{body}</body></html>");
        }

        /// <summary>A new 25-digit barcode for the wallet, asked with the device PIN; it replaces the previous one.</summary>
        static JToken Barcode(Call c)
        {
            var wallet = c.Paired;
            if (ReadPinBlock(c.S("DevicePinBlock")) != (string)wallet["APPAREILS"][c.Fingerprint]["PIN"])
                throw new PaymentFailure("SystemError");
            if ((string)wallet["BARCODE"] is string old) ((JObject)c.State["CODES"]).Remove(old);
            var barcode = string.Concat(Enumerable.Range(0, 25).Select(_ => RandomNumberGenerator.GetInt32(10)));
            wallet["BARCODE"] = barcode;
            c.State["CODES"][barcode] = new JObject { ["WALLET"] = Name(wallet) };
            return new JObject { ["Barcode"] = barcode };
        }

        static JObject Code(Call c, string barcode) => c.State["CODES"][barcode ?? ""] as JObject ?? throw new PaymentFailure("TEMPORARY_COMMAND_NOT_FOUND");

        /// <summary>The basket a till attached to the caller's barcode, or none yet (204).</summary>
        static JToken Basket(Call c)
        {
            var wallet = c.Paired;
            var code = Code(c, c.S("barcode"));
            if ((string)code["WALLET"] != Name(wallet)) throw new PaymentFailure("TEMPORARY_COMMAND_NOT_FOUND");
            if (code["PANIER"] is not JObject panier) return null;
            return new JObject
            {
                ["StoreName"] = panier["StoreName"], ["Date"] = panier["Date"], ["Amount"] = panier["Amount"], ["PayMethods"] = wallet["CARTES"],
                ["DefaultPayMethodRef"] = wallet["CARTES"].FirstOrDefault(m => (bool)m["IsDefault"])?["PayMethodRef"],
                ["PayMethodRestrictions"] = new JArray(new JObject { ["MaxAmount"] = c.Solde((string)code["WALLET"]) }),
            };
        }

        /// <summary>The till scans a wallet's barcode: the basket {StoreName, Amount (cents)} waits on it for payment.</summary>
        static JToken TillScan(Call c)
        {
            var code = Code(c, c.S("Barcode"));
            if ((int)c.Body["Amount"] <= 0) throw new PaymentFailure("SystemError");
            code["PANIER"] = new JObject { ["StoreName"] = c.S("StoreName"), ["Date"] = DateTimeOffset.Now.ToString("yyyy-MM-ddTHH:mm:sszzz"), ["Amount"] = c.Body["Amount"] };
            return new JObject();
        }

        /// <summary>
        /// The user's PIN authorises paying the basket: Amount on the card PayMethodRef plus Restriction
        /// from the store card's balance make the basket's amount. The bank answers at validation.
        /// </summary>
        static JToken Pay(Call c)
        {
            var wallet = c.Paired;
            var code = Code(c, c.S("Barcode"));
            var basket = code["PANIER"];
            if ((string)code["WALLET"] != Name(wallet) || basket == null || (int)c.Body["BasketAmount"] != (int)basket["Amount"])
                throw new PaymentFailure("TEMPORARY_COMMAND_NOT_FOUND");
            CheckPin(wallet, ReadPinBlock(c.S("PinBlock")));
            int amount = (int)c.Body["Amount"], restriction = (int)c.Body["Restriction"];
            if (amount < 0 || restriction < 0 || amount + restriction != (int)basket["Amount"] || restriction > c.Solde((string)code["WALLET"]))
                throw new PaymentFailure("SystemError");
            if (amount > 0)
                PayMethod(wallet, c.S("PayMethodRef"));
            var reference = Guid.NewGuid().ToString("N");
            c.State["PAIEMENTS"][reference] = new JObject { ["BARCODE"] = c.S("Barcode"), ["Amount"] = amount, ["Restriction"] = restriction, ["PayMethodRef"] = c.S("PayMethodRef") };
            return new JObject { ["PaymentRef"] = reference };
        }

        /// <summary>The bank's answer: paid (the transaction is recorded, the balance used, the basket closed) or refused.</summary>
        static JToken BankValidation(Call c)
        {
            var wallet = c.Paired;
            var payment = c.State["PAIEMENTS"][c.S("PaymentRef") ?? ""] ?? throw new PaymentFailure("TEMPORARY_COMMAND_NOT_FOUND");
            payment.Parent.Remove();
            if (!(bool)c.State["BANQUE_ACCEPTE"]) throw new PaymentFailure("REJECTED_BY_THE_BANK");
            var code = Code(c, (string)payment["BARCODE"]);
            var basket = code["PANIER"] ?? throw new PaymentFailure("TEMPORARY_COMMAND_NOT_FOUND");
            code.Remove("PANIER");
            ((JArray)wallet["TRANSACTIONS"]).Add(new JObject { ["Date"] = basket["Date"], ["Amount"] = basket["Amount"], ["StoreName"] = basket["StoreName"] });
            if (c.Store.Cartes[(string)code["WALLET"]]?["MON_COMPTE_INFORMATIONS"] is JObject compte && (int)payment["Restriction"] > 0)
            {
                compte["SOLDE_CARTE_FIDELITE_NUMERIQUE"] = (decimal)compte["SOLDE_CARTE_FIDELITE_NUMERIQUE"] - (int)payment["Restriction"] / 100m;
                compte["SOLDE_CARTE_FIDELITE"] = Pages.Euros((decimal)compte["SOLDE_CARTE_FIDELITE_NUMERIQUE"]);
            }
            return new JObject();
        }

        static JToken RemoveWallet(Call c)
        {
            var wallet = c.Wallet ?? throw new PaymentFailure("WalletDeleted");
            if ((string)wallet["BARCODE"] is string barcode) ((JObject)c.State["CODES"]).Remove(barcode);
            wallet.Parent.Remove();
            return new JObject();
        }
    }
}
