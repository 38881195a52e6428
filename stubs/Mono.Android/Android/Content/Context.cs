// Stand-in for Mono.Android's Android.Content.Context: the services a context hands out, the app's package and broadcast receivers.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content.PM;
using Android.Content.Res;
using Android.Runtime;

namespace Android.Content
{
    public partial class Context : Java.Lang.Object
    {
        public Context()
        {
        }

        protected Context(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ContentResolver ContentResolver { get; } = new ContentResolver();
        public PackageManager PackageManager { get; } = new PackageManager();
        public Resources Resources { get; } = new Resources();

        public string PackageName => PackageManager.App.PackageName;

        public ApplicationInfo ApplicationInfo => PackageManager.App.ApplicationInfo;

        /// <summary>Registers <paramref name="receiver"/> for the broadcasts <paramref name="filter"/> takes (device-wide here: one app runs).</summary>
        public Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            lock (Receivers)
                Receivers.Add((receiver, filter));
            return null;
        }

        public void UnregisterReceiver(BroadcastReceiver receiver)
        {
            lock (Receivers)
                Receivers.RemoveAll(r => r.Receiver == receiver);
        }

        /// <summary>Delivers <paramref name="intent"/> to each receiver registered for its action, on the main thread.</summary>
        public void SendBroadcast(Intent intent)
        {
            List<BroadcastReceiver> targets;
            lock (Receivers)
                targets = Receivers.Where(r => r.Filter.HasAction(intent.Action)).Select(r => r.Receiver).ToList();
            foreach (BroadcastReceiver receiver in targets)
                new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(() => receiver.OnReceive(this, intent));
        }

        static readonly List<(BroadcastReceiver Receiver, IntentFilter Filter)> Receivers = new List<(BroadcastReceiver, IntentFilter)>();
    }

    public partial class ContentResolver
    {
    }
}
