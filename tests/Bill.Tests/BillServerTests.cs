using System;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using BillServer;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Bill.Tests
{
    /// <summary>The server stand-in's own rules that the app's jobs rest on: sign-in, the CRC cache rule, the memo merge.</summary>
    [Collection("BillServer")]
    public class BillServerTests
    {
        const string Card = "2950972719579";
        readonly ServerFixture _server;
        readonly HttpClient _http = new HttpClient { BaseAddress = new Uri(ServerFixture.BaseUrl) };

        public BillServerTests(ServerFixture server) => _server = server.Fresh();

        JObject Post(string path, JObject body) =>
            JObject.Parse(_http.PostAsync(path, new StringContent(body.ToString(), Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result);

        /// <summary>Signs in as the app does: the payload AES-256-CBC encrypted with the development key.</summary>
        JObject SignIn(string magasin)
        {
            using var aes = Aes.Create();
            aes.Key = Convert.FromBase64String(Server.AuthKey);
            var payload = new JObject { ["NO_MAGASIN"] = magasin, ["LISTE_REFERENTIEL"] = new JObject { ["MON_MAGASIN"] = new JObject { ["CRC"] = 0 } } };
            var cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(payload.ToString()), aes.IV);
            return Post("Mobile/api/Authentification/Authentifier", new JObject { ["DATA"] = Convert.ToBase64String(cipher), ["IV"] = Convert.ToBase64String(aes.IV) });
        }

        [Theory]
        [InlineData("1432", 0)]
        [InlineData("9999", 2)]
        public void SignInOpensASessionOnAKnownStoreOnly(string magasin, int code)
        {
            var answer = SignIn(magasin);
            Assert.Equal(code, (int)answer["CR"]);
            if (code == 0)
            {
                Assert.Equal(magasin, (string)answer["DONNEES"]["MON_MAGASIN"]["DONNEES"]["NO_MAGASIN"]);
                Assert.Equal(magasin, (string)_server.Store.Sessions[(string)answer["JETON"]]["NO_MAGASIN"]);
            }
        }

        [Fact]
        public void AddingACouponChangesTheCouponListCrcAndAnUnchangedCrcKeepsTheCache()
        {
            var token = (string)SignIn("1431")["JETON"];
            _server.Store.Sessions[token]["NO_CARTE"] = Card;
            var first = Post("Mobile/api/Services/LISTE_BONS", new JObject { ["JETON"] = token, ["CRC"] = 0 });
            var again = Post("Mobile/api/Services/LISTE_BONS", new JObject { ["JETON"] = token, ["CRC"] = first["CRC"], ["TIMESTAMP_DONNEE"] = first["TIMESTAMP_DONNEE"] });
            Assert.Equal(JTokenType.Null, again["DONNEES"].Type);

            var added = Post("Mobile/api/Services/AJOUTER_BON_FENMELIN", new JObject { ["JETON"] = token, ["NUMERO_BON"] = "B1001" });
            Assert.Equal(0, (int)added["CR"]);
            var after = Post("Mobile/api/Services/LISTE_BONS", new JObject { ["JETON"] = token, ["CRC"] = first["CRC"], ["TIMESTAMP_DONNEE"] = first["TIMESTAMP_DONNEE"] });
            Assert.NotEqual((int)first["CRC"], (int)after["CRC"]);
            Assert.True((long)after["TIMESTAMP_DONNEE"] > (long)first["TIMESTAMP_DONNEE"]);
            Assert.True((bool)after["DONNEES"]["LST_BONS"].First(b => (string)b["NUMERO_BON"] == "B1001")["BON_CHARGE_SUR_CARTE"]);
        }

        [Fact]
        public void MemoSyncMergesNewerChangesAndKeepsTheServersOwn()
        {
            var token = (string)SignIn("1431")["JETON"];
            var memoToken = (string)Post("Mobile/api/Services/LISTE_MEMO", new JObject { ["JETON"] = token })["DONNEES"]["TOKEN"];
            JObject Sync(string idMemo, params JObject[] expressions) => Post("Memo/api/Memo/Synchroniser", new JObject
            {
                ["sToken"] = memoToken, ["objIdMemo"] = new JObject { ["tIdMemoExt"] = idMemo },
                ["objMemo"] = new JObject { ["sNom"] = "MonMémo", ["lstExp"] = new JArray(expressions) },
            });
            JObject Exp(string text, int order, long? id = null, string modified = "0", bool deleted = false)
            {
                var exp = new JObject { ["iOrdre"] = order, ["sExpOrig"] = text, ["ndModifCli"] = modified, ["fSupprime"] = deleted };
                if (id != null) exp["iIdExp"] = id;
                return exp;
            }

            var created = Sync(null, Exp("lait", 0), Exp("pain", 1));
            var idMemo = (string)created["objIdMemo"]["tIdMemoExt"];
            var ids = created["objMemo"]["lstExp"].ToDictionary(e => (string)e["sExpOrig"], e => (long)e["iIdExp"]);
            var later = (DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + 1000).ToString();

            // Another device: a stale edit of "lait" (older than the server's copy), "pain" removed, "oeufs" added.
            var merged = Sync(idMemo, Exp("lait demi-écrémé", 0, ids["lait"]), Exp("pain", 1, ids["pain"], later, deleted: true), Exp("oeufs", 2));
            Assert.Equal(0, (int)merged["objCR"]["eEtat"]);
            Assert.Equal(new[] { "lait", "oeufs" }, merged["objMemo"]["lstExp"].Select(e => (string)e["sExpOrig"]));
            Assert.Equal(2, (int)Sync("autre-memo")["objCR"]["eEtat"]);
        }
    }
}
