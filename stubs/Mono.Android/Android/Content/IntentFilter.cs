// Stand-in for Android.Content.IntentFilter: the actions a registered receiver takes.
using System.Collections.Generic;

namespace Android.Content
{
    public partial class IntentFilter : Java.Lang.Object
    {
        readonly List<string> _actions = new List<string>();

        public IntentFilter(string action)
        {
            _actions.Add(action);
        }

        public bool HasAction(string action) => _actions.Contains(action);
    }
}
