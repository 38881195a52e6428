// Stand-in for the memo (shopping list) API: its token (LISTE_MEMO), list synchronisation and suggestions.
using System;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace BillServer
{
    public static class Memo
    {
        const int Ok = 0, WrongToken = 1, WrongIdObjMemo = 2, NotAllExpressionsSynced = 3;
        static readonly string[] Fields = { "iOrdre", "sExpOrig", "sExpRec", "sExpComp", "sComplement", "sEAN", "sIdProduit", "fValide", "ndModifCli" };
        static readonly string[] NameFields = { "DESIGNATION", "Designation", "LIBELLE_LIGNE_1" };

        static string Millis => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();

        /// <summary>LISTE_MEMO: the memo token of the caller's card (or device) and the memo API's URL on this server.</summary>
        public static JToken Token(Ctx c)
        {
            var owner = (string)c.Session?["NO_CARTE"] ?? "appareil:" + c.Token;
            var token = c.Store.Memos.Properties().FirstOrDefault(p => (string)p.Value["PROPRIETAIRE"] == owner)?.Name;
            if (token == null)
                c.Store.Memos[token = Guid.NewGuid().ToString("N")] = new JObject { ["PROPRIETAIRE"] = owner, ["MEMO"] = null };
            return new JObject { ["TOKEN"] = token, ["URL_SITE_MEMO"] = c.BaseUrl + "/Memo/api" };
        }

        static JObject Result(int state, JToken memo) => new JObject
        {
            ["objCR"] = new JObject { ["eEtat"] = state },
            ["objIdMemo"] = new JObject { ["tIdMemoExt"] = memo?["tIdMemoExt"], ["dModifSrv"] = memo?["dModifDateHeure"] },
            ["objMemo"] = memo?.DeepClone() ?? new JObject { ["lstExp"] = new JArray() },
        };

        /// <summary>
        /// Merges the posted list into the stored one: a new entry gets an id (one with no iIdExp, or
        /// any entry of a post that doesn't name this memo: the entries the app brings from another
        /// memo after an account change, whose ids are that memo's), a known
        /// entry changed by the client since the server's last change (ndModifCli ≥ dModifSrv) is
        /// updated or removed (fSupprime), entries only the server holds stay. Beyond the maximum,
        /// new entries are refused (NOT_ALL_EXPRESSIONS_SYNCED).
        /// </summary>
        public static JToken Synchronize(Ctx c)
        {
            if (c.Store.Memos[c.S("sToken") ?? ""] is not JObject entry) return Result(WrongToken, null);
            var memo = entry["MEMO"] as JObject;
            var sentId = (string)(c.Req["objIdMemo"] as JObject)?["tIdMemoExt"];
            if (memo != null && sentId != null && sentId != (string)memo["tIdMemoExt"]) return Result(WrongIdObjMemo, memo);
            memo ??= (JObject)(entry["MEMO"] = new JObject { ["tIdMemoExt"] = Guid.NewGuid().ToString("N"), ["sNom"] = "MonMémo", ["lstExp"] = new JArray(), ["dernierId"] = 0 });
            var stored = (JArray)memo["lstExp"];
            var held = stored.Children<JObject>().ToList();
            int refused = 0, max = (int?)c.Store.Global["MEMO_MAX_EXPRESSIONS"] ?? 100;
            foreach (var exp in c.Req["objMemo"]?["lstExp"]?.Children<JObject>() ?? Enumerable.Empty<JObject>())
            {
                var known = exp["iIdExp"] == null || sentId != (string)memo["tIdMemoExt"] ? null : held.FirstOrDefault(s => (long)s["iIdExp"] == (long)exp["iIdExp"]);
                var deleted = (bool?)exp["fSupprime"] ?? false;
                if (known == null && !deleted && (exp["iIdExp"] == null || sentId != (string)memo["tIdMemoExt"]))
                {
                    if (stored.Count >= max) { refused++; continue; }
                    known = new JObject { ["iIdExp"] = memo["dernierId"] = (long)memo["dernierId"] + 1, ["fSupprime"] = false };
                    stored.Add(known);
                }
                else if (known == null || long.Parse((string)exp["ndModifCli"] ?? "0") < long.Parse((string)known["dModifSrv"] ?? "0"))
                    continue;
                if (deleted) { known.Remove(); continue; }
                foreach (var f in Fields) known[f] = exp[f];
                known["dModifSrv"] = Millis;
            }
            memo["lstExp"] = new JArray(stored.OrderBy(s => (int?)s["iOrdre"] ?? int.MaxValue));
            memo["sNom"] = (string)c.Req["objMemo"]?["sNom"] ?? (string)memo["sNom"];
            memo["dModifDateHeure"] = Millis;
            return Result(refused > 0 ? NotAllExpressionsSynced : Ok, memo);
        }

        /// <summary>Suggests up to 10 product names held by the server that contain the typed text (accents and case ignored).</summary>
        public static JToken Suggest(Ctx c)
        {
            if (c.Store.Memos[c.S("sToken") ?? ""] == null) return new JObject { ["objCR"] = new JObject { ["eEtat"] = WrongToken } };
            var typed = (c.S("sExp") ?? "").Trim();
            var compare = CultureInfo.InvariantCulture.CompareInfo;
            const CompareOptions loose = CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace;
            var names = c.Store.State.Descendants().OfType<JProperty>().Where(p => NameFields.Contains(p.Name) && p.Value.Type == JTokenType.String)
                .Select(p => (string)p.Value).Distinct().Where(n => compare.IndexOf(n, typed, loose) >= 0)
                .OrderBy(n => compare.IsPrefix(n, typed, loose) ? 0 : 1).ThenBy(n => n).Take(10);
            return new JObject { ["objCR"] = new JObject { ["eEtat"] = Ok }, ["objExpSug"] = new JArray(names.Select(n => new JObject { ["sExp"] = n })) };
        }
    }
}
