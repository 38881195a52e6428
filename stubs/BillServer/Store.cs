// Stand-in for the app's back end: the in-memory state, seeded from data/*.json, and the CRC rule.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BillServer
{
    /// <summary>
    /// The state: "global" (same for everyone), "magasins" (per store number), "cartes" (per card
    /// number), "sessions" (per token: NO_MAGASIN, NO_CARTE…) and "memos" (per memo token). A
    /// service's data is looked up in the session's card, then its store, then global.
    /// </summary>
    public class Store
    {
        public JObject State { get; }
        public readonly object Lock = new object();
        readonly Dictionary<string, (int Crc, long Stamp)> _versions = new Dictionary<string, (int, long)>();
        long _lastStamp;

        Store(JObject state) { State = state; }

        /// <summary>
        /// Merges every data/*.json; a string "J+n" or "J-n HH:mm" becomes the date n days from
        /// today, so the seed never expires.
        /// </summary>
        public static Store Load(string folder)
        {
            var state = new JObject();
            foreach (var file in Directory.GetFiles(folder, "*.json").OrderBy(f => f))
                state.Merge(JObject.Parse(File.ReadAllText(file)));
            foreach (var value in state.Descendants().OfType<JValue>().Where(v => v.Type == JTokenType.String).ToList())
            {
                var m = Regex.Match((string)value, @"^J([+-]\d+)(?: (\d\d):(\d\d))?$");
                if (m.Success)
                    value.Value = DateTime.SpecifyKind(DateTime.Today, DateTimeKind.Unspecified).AddDays(int.Parse(m.Groups[1].Value))
                        .AddHours(m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 0)
                        .AddMinutes(m.Groups[3].Success ? int.Parse(m.Groups[3].Value) : 0);
            }
            foreach (var part in new[] { "global", "magasins", "cartes", "sessions", "memos" })
                if (state[part] == null) state[part] = new JObject();
            return new Store(state);
        }

        public JObject Global => (JObject)State["global"];
        public JObject Magasins => (JObject)State["magasins"];
        public JObject Cartes => (JObject)State["cartes"];
        public JObject Sessions => (JObject)State["sessions"];
        public JObject Memos => (JObject)State["memos"];

        public JObject Session(string token) => token == null ? null : Sessions[token] as JObject;
        public JObject Magasin(JObject session) => Magasins[(string)session?["NO_MAGASIN"] ?? (string)Global["MAGASIN_DEFAUT"]] as JObject;
        public JObject Carte(JObject session) => (string)session?["NO_CARTE"] is string no ? Cartes[no] as JObject : null;

        /// <summary>The session's data for a service: its card's, else its store's, else the global one.</summary>
        public JToken Find(JObject session, string code) => Carte(session)?[code] ?? Magasin(session)?[code] ?? Global[code];

        /// <summary>A stable checksum of the data (0 for none), never negative.</summary>
        public static int Crc(JToken data)
        {
            if (data == null || data.Type == JTokenType.Null) return 0;
            var hash = SHA256.HashData(Encoding.UTF8.GetBytes(data.ToString(Formatting.None)));
            return (BitConverter.ToInt32(hash, 0) & 0x7fffffff) | 1;
        }

        /// <summary>
        /// The CRC and timestamp of what one client slot (scope) gets now: the timestamp moves on
        /// each time that slot's CRC changes.
        /// </summary>
        public (int Crc, long Stamp) Version(string scope, JToken data)
        {
            int crc = Crc(data);
            if (_versions.TryGetValue(scope, out var known) && known.Crc == crc) return known;
            _lastStamp = Math.Max(_lastStamp + 1, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
            return _versions[scope] = (crc, _lastStamp);
        }

        /// <summary>
        /// A CRC service's answer: the data with its CRC and timestamp, or no data when the client
        /// already holds this CRC and timestamp (it keeps its cache).
        /// </summary>
        public JObject Answer(string scope, JToken data, long sentCrc, long? sentStamp)
        {
            var (crc, stamp) = Version(scope, data);
            var same = crc == sentCrc && stamp == sentStamp;
            return new JObject { ["CR"] = 0, ["MSGERR"] = null, ["DONNEES"] = same ? null : data?.DeepClone(), ["CRC"] = crc, ["TIMESTAMP_DONNEE"] = stamp };
        }
    }
}
