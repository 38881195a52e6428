// Stand-in for Android.Net.Uri: a parsed URI reference (app links, intent data).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;

namespace Android.Net
{
    public partial class Uri : Java.Lang.Object
    {
        readonly string _text;
        readonly System.Uri _parsed;

        Uri(string text)
        {
            _text = text;
            System.Uri.TryCreate(text, UriKind.Absolute, out _parsed);
        }

        /// <summary>A URI made on the Java side (its text is not known here).</summary>
        protected Uri(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            _text = "";
        }

        public static Uri Parse(string uriString) => new Uri(uriString ?? throw new ArgumentNullException(nameof(uriString)));

        public string Scheme => _parsed?.Scheme;

        public string Host => string.IsNullOrEmpty(_parsed?.Host) ? null : _parsed.Host;

        public int Port => _parsed == null || _parsed.IsDefaultPort ? -1 : _parsed.Port;

        public string Path => _parsed == null ? _text : System.Uri.UnescapeDataString(_parsed.AbsolutePath);

        public string Query => string.IsNullOrEmpty(_parsed?.Query) ? null : System.Uri.UnescapeDataString(_parsed.Query.Substring(1));

        public string Fragment => string.IsNullOrEmpty(_parsed?.Fragment) ? null : System.Uri.UnescapeDataString(_parsed.Fragment.Substring(1));

        public IList<string> PathSegments => (Path ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries).ToList();

        public string LastPathSegment => PathSegments.LastOrDefault();

        public string GetQueryParameter(string key)
        {
            foreach (string pair in (_parsed?.Query ?? "").TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = pair.Split('=', 2);
                if (System.Uri.UnescapeDataString(parts[0]) == key)
                    return parts.Length > 1 ? System.Uri.UnescapeDataString(parts[1].Replace('+', ' ')) : "";
            }
            return null;
        }

        public override string ToString() => _text;
    }
}
