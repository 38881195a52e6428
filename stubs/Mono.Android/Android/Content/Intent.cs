// Stand-in for Android.Content.Intent: an action, data URI and type, flags and extras.
using System;
using Android.OS;

namespace Android.Content
{
    public partial class Intent : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";

        Bundle _extras;

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri) : this(action)
        {
            Data = uri;
        }

        public string Action { get; set; }

        public Android.Net.Uri Data { get; set; }

        public string DataString => Data?.ToString();

        public ActivityFlags Flags { get; set; }

        /// <summary>
        /// Android's setData also clears any MIME type set earlier, but this stub leaves Type as it
        /// was.
        /// </summary>
        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        /// <summary>The MIME type of <see cref="Data"/>.</summary>
        public string Type { get; set; }

        public Intent SetDataAndType(Android.Net.Uri data, string type)
        {
            Data = data;
            Type = type;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            ExtrasToWrite().PutString(name, value);
            return this;
        }

        public bool HasExtra(string name) => _extras?.ContainsKey(name) == true;

        public string GetStringExtra(string name) => _extras?.GetString(name);

        Bundle ExtrasToWrite() => _extras ??= new Bundle();

        public override string ToString()
        {
            string text = "Intent {";
            if (Action != null) text += " act=" + Action;
            if (Data != null) text += " dat=" + Data;
            if (Type != null) text += " typ=" + Type;
            // Android prints the flags as "flg=0x" plus hex digits and the extras only as "(has
            // extras)", but this stub prints the flag names and every extra with its value.
            if (Flags != 0) text += " flg=" + Flags;
            if (_extras != null && !_extras.IsEmpty) text += " extras=" + _extras;
            return text + " }";
        }
    }
}
