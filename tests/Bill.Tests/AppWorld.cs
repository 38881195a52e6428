// Test helper: the one way every test sets up the app's static world (Forms as the Android head starts it, a fresh device, the services of a new process).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Android.OS;
using AndroidHost;
using Bill.Droid;
using VelraDor.Droid;
using Xamarin.Forms;

namespace Bill.Tests
{
    public static class AppWorld
    {
        /// <summary>What the screens threw on the main thread since <see cref="Fresh"/> (e.g. a view that only the app's start registers).</summary>
        public static List<Exception> Crashes { get; } = new List<Exception>();

        /// <summary>
        /// A new process on a fresh device: what the last test left on the main thread runs out, Forms is
        /// initialised as MainActivity does, the app's services are made anew, the device's data is empty;
        /// the app's resources and an empty context stand without the app's start (a job's test then
        /// launches the app through <see cref="Phone"/>).
        /// </summary>
        public static void Fresh()
        {
            Flush();
            Phone.EndProcess();
            Forms.Init(Android.App.Application.Context, null);
            SDKDroidSpecific.Initialize();
            lock (Crashes)
                Crashes.Clear();
            Looper.MainLooper.UncaughtException = e => { lock (Crashes) Crashes.Add(e); };
            Phone.UseDevice("tests", fresh: true);
            // The platform services MainActivity registers.
            typeof(MainActivity).GetMethod("RegisterPlatformServices", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

            var app = (App)RuntimeHelpers.GetUninitializedObject(typeof(App));
            typeof(Application).GetConstructor(Type.EmptyTypes).Invoke(app, null);
            typeof(App).GetMethod("InitializeComponent", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(app, null);
            // A shown page, for the dialogs the screens open.
            var page = new ContentPage();
            typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(page, true);
            app.MainPage = page;
            Application.Current = app;
            App.AppContext = (AppContext)RuntimeHelpers.GetUninitializedObject(typeof(AppContext));
            // The feature flags a process fixes at its first use of Features (terminal mode turns some off) are made anew.
            typeof(Bill.Core.Features).TypeInitializer.Invoke(null, null);
        }

        /// <summary>Waits until what is queued on the main thread so far has run.</summary>
        public static void Flush()
        {
            if (Looper.MainLooper is Looper main)
                using (var flushed = new ManualResetEventSlim())
                {
                    new Handler(main).Post(flushed.Set);
                    flushed.Wait(5000);
                }
        }
    }
}
