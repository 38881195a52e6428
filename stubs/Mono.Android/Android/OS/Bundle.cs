// Stand-in for Android.OS.Bundle: a map of string values carried by intents and saved state.
using System.Collections.Generic;

namespace Android.OS
{
    public partial class Bundle : Java.Lang.Object
    {
        /// <summary>
        /// This stub keeps only string values, with no other typed put or get methods, unlike
        /// Android's Bundle.
        /// </summary>
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Bundle()
        {
        }

        public Bundle(Bundle other)
        {
            // A null other gives an empty bundle here, while Android's copy constructor throws.
            if (other != null)
                foreach (var pair in other._values)
                    _values[pair.Key] = pair.Value;
        }

        public bool IsEmpty => _values.Count == 0;

        public bool ContainsKey(string key) => _values.ContainsKey(key);

        public ICollection<string> KeySet() => _values.Keys;

        public void PutString(string key, string value) => _values[key] = value;

        public string GetString(string key) => GetString(key, null);

        public string GetString(string key, string defaultValue) => _values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;

        public override string ToString() => "Bundle[{" + string.Join(", ", Describe()) + "}]";

        IEnumerable<string> Describe()
        {
            foreach (var pair in _values)
                yield return pair.Key + "=" + pair.Value;
        }
    }
}
