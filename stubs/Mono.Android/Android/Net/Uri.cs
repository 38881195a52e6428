// Stand-in for Android.Net.Uri: a parsed URI reference (app links, intent data).
using System;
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

        public string Path => _parsed == null ? _text : System.Uri.UnescapeDataString(_parsed.AbsolutePath);

        public override string ToString() => _text;
    }
}
