// Stand-in for Mono.Android's Java.Util.Date and Java.Util.Locale.
using System;
using System.Globalization;

namespace Java.Util
{
    public partial class Date
    {
        internal DateTime Value { get; }

        /// <summary>
        /// Unlike Java's Date, no constructor is public.
        /// </summary>
        internal Date(DateTime value)
        {
            Value = value;
        }
    }

    public partial class Locale
    {
        internal CultureInfo Culture { get; }

        internal Locale(CultureInfo culture)
        {
            Culture = culture;
        }
    }
}
