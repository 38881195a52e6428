// Stand-in for Android.Content.Intent: an action, data URI and type, target class, flags and extras.
using System;
using Android.OS;

namespace Android.Content
{
    public partial class Intent : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionSend = "android.intent.action.SEND";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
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

        public Intent(Context packageContext, Type type)
        {
            ComponentType = type;
        }

        public Intent(Intent o)
        {
            Action = o.Action;
            Data = o.Data;
            Type = o.Type;
            Flags = o.Flags;
            ComponentType = o.ComponentType;
            _extras = o._extras == null ? null : new Bundle(o._extras);
        }

        public string Action { get; set; }

        public Android.Net.Uri Data { get; set; }

        public string DataString => Data?.ToString();

        public ActivityFlags Flags { get; set; }

        /// <summary>The class named by <see cref="Intent(Context, Type)"/> (the real API holds it as a ComponentName).</summary>
        public Type ComponentType { get; set; }

        public Bundle Extras => _extras == null ? null : new Bundle(_extras);

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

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

        public Intent PutExtra(string name, int value)
        {
            ExtrasToWrite().PutInt(name, value);
            return this;
        }

        public Intent PutExtra(string name, long value)
        {
            ExtrasToWrite().PutLong(name, value);
            return this;
        }

        public Intent PutExtra(string name, bool value)
        {
            ExtrasToWrite().PutBoolean(name, value);
            return this;
        }

        public Intent PutExtras(Bundle extras)
        {
            _extras = new Bundle(extras);
            return this;
        }

        public bool HasExtra(string name) => _extras?.ContainsKey(name) == true;

        public string GetStringExtra(string name) => _extras?.GetString(name);

        public int GetIntExtra(string name, int defaultValue) => _extras == null ? defaultValue : _extras.GetInt(name, defaultValue);

        public long GetLongExtra(string name, long defaultValue) => _extras == null ? defaultValue : _extras.GetLong(name, defaultValue);

        public bool GetBooleanExtra(string name, bool defaultValue) => _extras == null ? defaultValue : _extras.GetBoolean(name, defaultValue);

        Bundle ExtrasToWrite() => _extras ??= new Bundle();

        public override string ToString()
        {
            string text = "Intent {";
            if (Action != null) text += " act=" + Action;
            if (Data != null) text += " dat=" + Data;
            if (Type != null) text += " typ=" + Type;
            if (Flags != 0) text += " flg=" + Flags;
            if (ComponentType != null) text += " cmp=" + ComponentType.FullName;
            if (_extras != null && !_extras.IsEmpty) text += " extras=" + _extras;
            return text + " }";
        }
    }
}
