// Stand-in for the phone: runs the main looper on a thread of its own, launches the app's activity, plays a user's actions and reads the screen once the app has settled.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Xamarin.Essentials;
using FormsScreen = Xamarin.Forms.Platform.Android.Screen;

namespace AndroidHost
{
    public sealed class Phone : IDisposable
    {
        readonly Type _activityType;
        readonly List<Activity> _activities = new List<Activity>();
        readonly List<string> _records = new List<string>();
        readonly List<Exception> _crashes = new List<Exception>();
        readonly Thread _mainThread;
        Looper _looper;
        int _shownRecords;
        bool _sleeping;

        /// <param name="activityType">The activity to launch; by default the one marked [Activity(MainLauncher = true)] in the loaded assemblies.</param>
        /// <param name="device">The device whose data (preferences, secure storage, files) the app finds, kept under <see cref="DataFolder"/>.</param>
        /// <param name="fresh">Wipes that device's data first, as a phone the app was never installed on.</param>
        /// <param name="companyDevice">Runs the app as installed on a company device: its debuggable build; else a customer's release build.</param>
        public Phone(Type activityType = null, string device = "phone", bool fresh = false, bool companyDevice = true)
        {
            _activityType = activityType ?? FindLauncher() ?? throw new InvalidOperationException("No activity has [Activity(MainLauncher = true)]; name one.");
            UseDevice(device, fresh);
            Application.Context.ApplicationInfo.Flags = companyDevice ? ApplicationInfoFlags.Debuggable : 0;
            HttpWatch.Start();
            DeviceRecorder.Recorded += OnRecorded;
            DeviceHost.LaunchRequested += OnRecorded;
            Android.OS.Process.Killed += OnKilled;
            Activity.Started += OnStarted;
            // The phone's process has a main thread of its own: one left by an earlier start (or a test's Forms.Init) ends.
            Looper.MainLooper?.Quit();
            using (var ready = new ManualResetEventSlim())
            {
                _mainThread = new Thread(() =>
                {
                    // The app's process takes the device's locale: a French phone's (what it starts from here inherits it).
                    CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo("fr-FR");
                    Looper.PrepareMainLooper();
                    _looper = Looper.MyLooper();
                    _looper.UncaughtException = OnCrash;
                    ready.Set();
                    Looper.Loop();
                }) { IsBackground = true, Name = "main" };
                _mainThread.Start();
                ready.Wait();
            }
            // Work the app hands to the main thread runs there (at once when it is already there).
            DeviceHost.MainThreadDispatcher = action =>
            {
                if (_looper.IsCurrentThread)
                    action();
                else
                    new Handler(_looper).Post(action);
            };
        }

        /// <summary>Makes <paramref name="device"/>'s data (wiped first when <paramref name="fresh"/>) the one the app finds.</summary>
        public static void UseDevice(string device, bool fresh)
        {
            DeviceHost.UseDevice(DataFolder, device, fresh);
            DeviceData.Folder = DeviceHost.Folder;
            PCLStorage.FileSystem.LocalStoragePath = FileSystem.AppDataDirectory;
        }

        /// <summary>Where the devices' data lives: beside the host.</summary>
        public static string DataFolder => System.IO.Path.Combine(AppContext.BaseDirectory, "devices");

        /// <summary>How long the main thread must stay quiet (no work, no animation frame, no HTTP request) before the screen is read.</summary>
        public TimeSpan QuietPeriod { get; set; } = TimeSpan.FromMilliseconds(400);

        /// <summary>The longest wait for the app to settle.</summary>
        public TimeSpan SettleTimeout { get; set; } = TimeSpan.FromSeconds(20);

        /// <summary>What the Android stand-in recorded so far (intents started, brightness, status bar colour, crashes).</summary>
        public IReadOnlyList<string> Records
        {
            get
            {
                lock (_records)
                    return _records.ToList();
            }
        }

        /// <summary>Exceptions the app threw on the main thread (a crash on a phone).</summary>
        public IReadOnlyList<Exception> Crashes
        {
            get
            {
                lock (_crashes)
                    return _crashes.ToList();
            }
        }

        public Activity Activity => _activities.LastOrDefault();

        public bool IsAppRunning => Activity != null;

        /// <summary>Starts the app as the launcher does (or with <paramref name="intent"/>, e.g. carrying extras), then waits until it settles; a running app just comes back.</summary>
        public void Launch(Intent intent = null)
        {
            if (IsAppRunning)
            {
                Resume();
                return;
            }
            Run(() => Create(intent ?? new Intent(Intent.ActionMain)));
            Settle();
        }

        /// <summary>The screen as text, once the app has settled.</summary>
        public string Screen
        {
            get
            {
                Settle();
                return IsAppRunning ? Run(() => FormsScreen.Text) : "(the app is closed)";
            }
        }

        public string Tap(string text) => OnScreen(() => FormsScreen.Tap(text));

        public string Type(string field, string text) => OnScreen(() => FormsScreen.Type(field, text));

        /// <summary>Types without pressing the keyboard's done key (what the app offers while typing shows).</summary>
        public string Write(string field, string text) => OnScreen(() => FormsScreen.Type(field, text, false));

        public string Pick(string picker, string item) => OnScreen(() => FormsScreen.Pick(picker, item));

        public string Toggle(string name) => OnScreen(() => FormsScreen.Toggle(name));

        public string Select(string item) => OnScreen(() => FormsScreen.Select(item));

        public string Swipe(string direction) => OnScreen(() => FormsScreen.Swipe(direction));

        public string Drag(string item, string onto) => OnScreen(() => FormsScreen.Drag(item, onto));

        public string Pinch(string how) => OnScreen(() => FormsScreen.Pinch(how));

        public string Refresh() => OnScreen(FormsScreen.Refresh);

        /// <summary>The back button: the app takes it, or its activity finishes and the one under it comes back.</summary>
        public void Back()
        {
            if (!IsAppRunning)
                return;
            Run(() =>
            {
                Activity top = Activity;
                top.OnBackPressed();
                if (top.IsFinishing)
                    Destroy(top);
            });
            Settle();
        }

        /// <summary>Home button / screen off: the activity pauses and stops.</summary>
        public void Sleep()
        {
            if (!IsAppRunning || _sleeping)
                return;
            Run(() =>
            {
                Activity.PerformPause();
                Activity.PerformStop();
            });
            _sleeping = true;
            Settle();
        }

        /// <summary>Back to the app (from the recent apps); launches it if it was closed.</summary>
        public void Resume()
        {
            if (!IsAppRunning)
            {
                Launch();
                return;
            }
            if (!_sleeping)
                return;
            Run(() =>
            {
                Activity.PerformRestart();
                Activity.PerformStart();
                Activity.PerformResume();
            });
            _sleeping = false;
            Settle();
        }

        /// <summary>Opens a link (an app link or any URL) as another app would, with an ACTION_VIEW intent.</summary>
        public void Open(string link) => Deliver(new Intent(Intent.ActionView, Android.Net.Uri.Parse(link)));

        /// <summary>Hands the app an intent (e.g. with extras): to the running activity if its launch mode keeps one instance, else to a new one.</summary>
        public void Deliver(Intent intent)
        {
            if (intent.Data != null && !Handles(intent.Data))
            {
                OnRecorded("intent started: " + intent + " (no activity of the app takes it)");
                return;
            }
            if (!IsAppRunning)
            {
                Launch(intent);
                return;
            }
            Run(() => HandOver(intent));
            Settle();
        }

        // On the main thread: the running activity takes the intent if its launch mode keeps one instance, else a new one does.
        void HandOver(Intent intent)
        {
            LaunchMode mode = _activityType.GetCustomAttribute<ActivityAttribute>()?.LaunchMode ?? LaunchMode.Multiple;
            Activity top = Activity;
            if (!_sleeping)
                top.PerformPause();
            if (mode == LaunchMode.Multiple)
            {
                top.PerformStop();
                Create(intent);
                return;
            }
            top.Intent = intent;
            top.PerformNewIntent(intent);
            if (_sleeping)
            {
                top.PerformRestart();
                top.PerformStart();
            }
            top.PerformResume();
            _sleeping = false;
        }

        // The system hands an intent the app starts for its own scheme (an app link) to the app's activity, once the starting code has returned.
        void OnStarted(Intent intent)
        {
            if (IsAppRunning && intent.Data != null && _activityType.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.DataScheme == intent.Data.Scheme && f.Actions.Contains(intent.Action)))
                new Handler(_looper).Post(() => HandOver(intent));
        }

        /// <summary>Cuts or gives back the network.</summary>
        public void SetOnline(bool online)
        {
            // The system tells apps of a network change on their main thread.
            Run(() => DeviceHost.Online = online);
            Settle();
        }

        /// <summary>
        /// Java answers the last call of <paramref name="method"/> through the callback object it was handed (its onResult),
        /// e.g. an SDK handing a push token: "callback getPushToken TOKEN".
        /// </summary>
        public string Answer(string method, string value)
        {
            JavaCall call = JavaSide.Calls.LastOrDefault(c => c.MethodName == method && !c.IsCallback);
            if (call?.Arguments.OfType<IJavaObject>().FirstOrDefault() is not IJavaObject callback)
                return "no call of " + method + " waits for an answer";
            Run(() => JavaSide.CallBack(callback, "onResult", value));
            Settle();
            return null;
        }

        /// <summary>An SMS arrives: Play services' SMS retriever hands it to the app that asked for one.</summary>
        public void ReceiveSms(string text)
        {
            Application.Context.SendBroadcast(new Intent(SmsRetrievedAction).PutExtra(SmsRetrievedExtra, text));
            Settle();
        }

        const string SmsRetrievedAction = "com.google.android.gms.auth.api.phone.SMS_RETRIEVED";
        const string SmsRetrievedExtra = "com.google.android.gms.auth.api.phone.EXTRA_SMS_MESSAGE";

        /// <summary>Runs one action line (see Program's usage) and returns what the phone shows afterwards.</summary>
        public string Do(string line)
        {
            string[] words = (line ?? "").Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string verb = words.Length > 0 ? words[0].ToLowerInvariant() : "screen";
            string rest = words.Length > 1 ? words[1].Trim() : "";
            string error = null;
            switch (verb)
            {
                case "screen": break;
                case "tap": error = Tap(rest); break;
                case "type": error = TwoParts(rest, Type); break;
                case "write": error = TwoParts(rest, Write); break;
                case "pick": error = TwoParts(rest, Pick); break;
                case "toggle": error = Toggle(rest); break;
                case "select": error = Select(rest); break;
                case "swipe": error = Swipe(rest); break;
                case "drag":
                    int onto = rest.IndexOf(" to ", StringComparison.Ordinal);
                    error = onto > 0 ? Drag(rest.Substring(0, onto).Trim(), rest.Substring(onto + 4).Trim()) : "say what and where: ITEM to ITEM";
                    break;
                case "pinch": error = Pinch(rest); break;
                case "refresh": error = Refresh(); break;
                case "back": Back(); break;
                case "open": Open(rest); break;
                case "intent": Deliver(ParseIntent(rest)); break;
                case "sleep": Sleep(); break;
                case "resume": Resume(); break;
                case "offline": SetOnline(false); break;
                case "online": SetOnline(true); break;
                case "callback":
                    string[] call = rest.Split(' ', 2);
                    error = call.Length == 2 ? Answer(call[0], call[1]) : "say which call and what: METHOD VALUE";
                    break;
                case "sms": ReceiveSms(rest); break;
                default: error = "unknown action '" + verb + "'"; break;
            }
            return Report(error);
        }

        /// <summary>The screen, then what was recorded since the last report, then the action's error if any.</summary>
        public string Report(string error = null)
        {
            var text = new StringBuilder(Screen).AppendLine();
            IReadOnlyList<string> records = Records;
            foreach (string record in records.Skip(_shownRecords))
                text.Append("* ").AppendLine(record);
            _shownRecords = records.Count;
            if (error != null)
                text.Append("!! ").AppendLine(error);
            return text.ToString();
        }

        /// <summary>Builds an intent from "[LINK] [key=value ...]" (string extras; key="a value" for one with spaces).</summary>
        public static Intent ParseIntent(string text)
        {
            var intent = new Intent(Intent.ActionView);
            foreach (string word in Regex.Matches(text, @"(?:[^\s""]|""[^""]*"")+").Select(m => m.Value))
            {
                string part = word.Replace("\"", "");
                int equals = part.IndexOf('=');
                if (equals > 0 && !part.Contains("://"))
                    intent.PutExtra(part.Substring(0, equals), part.Substring(equals + 1));
                else
                    intent.SetData(Android.Net.Uri.Parse(part));
            }
            if (intent.Data == null)
                intent.Action = Intent.ActionMain;
            return intent;
        }

        public void Dispose()
        {
            if (_looper == null)
                return;
            try
            {
                Run(() =>
                {
                    // Only the top activity still runs: those under it were stopped when it came.
                    if (Activity is Activity top && !_sleeping)
                    {
                        top.PerformPause();
                        top.PerformStop();
                    }
                    for (int i = _activities.Count - 1; i >= 0; i--)
                        _activities[i].PerformDestroy();
                    _activities.Clear();
                });
            }
            finally
            {
                DeviceRecorder.Recorded -= OnRecorded;
                DeviceHost.LaunchRequested -= OnRecorded;
                Android.OS.Process.Killed -= OnKilled;
                Activity.Started -= OnStarted;
                DeviceHost.MainThreadDispatcher = null;
                _looper.Quit();
                _mainThread.Join(TimeSpan.FromSeconds(5));
                _looper = null;
                EndProcess();
            }
        }

        /// <summary>Waits until the main thread has no work due and stayed quiet for <see cref="QuietPeriod"/>, with no HTTP request in flight; then lays the screen out and lets what that starts run.</summary>
        public void Settle()
        {
            DateTime end = DateTime.UtcNow + SettleTimeout;
            WaitIdle(QuietPeriod, end);
            if (IsAppRunning)
            {
                Run(FormsScreen.Layout);
                WaitIdle(TimeSpan.FromMilliseconds(50), end);
            }
        }

        void WaitIdle(TimeSpan quiet, DateTime end)
        {
            while (DateTime.UtcNow < end && !(_looper.IsIdle(quiet) && HttpWatch.InFlight == 0))
                Thread.Sleep(10);
        }

        string OnScreen(Func<string> action)
        {
            if (!IsAppRunning)
                return "the app is closed";
            string error = Run(action);
            Settle();
            return error;
        }

        void Create(Intent intent)
        {
            var activity = (Activity)Activator.CreateInstance(_activityType);
            activity.Intent = intent;
            _activities.Add(activity);
            activity.PerformCreate(null);
            activity.PerformStart();
            activity.PerformResume();
            _sleeping = false;
        }

        void Destroy(Activity activity)
        {
            activity.PerformPause();
            activity.PerformStop();
            activity.PerformDestroy();
            _activities.Remove(activity);
            if (Activity is Activity under)
            {
                under.PerformRestart();
                under.PerformStart();
                under.PerformResume();
            }
        }

        // Runs on the main thread and waits for it; an exception there is the app's crash and is rethrown here.
        T Run<T>(Func<T> action)
        {
            if (_looper.IsCurrentThread)
                return action();
            T result = default;
            Exception failure = null;
            using (var done = new ManualResetEventSlim())
            {
                new Handler(_looper).Post(() =>
                {
                    try { result = action(); }
                    catch (Exception e) { failure = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (failure != null)
            {
                OnCrash(failure);
                throw new InvalidOperationException("The app crashed on the main thread: " + failure.Message, failure);
            }
            return result;
        }

        void Run(Action action) => Run<object>(() => { action(); return null; });

        void OnCrash(Exception e)
        {
            lock (_crashes)
                _crashes.Add(e);
            OnRecorded("crash: " + e);
        }

        // The app killed its process: its activities are gone at once, with no lifecycle call.
        void OnKilled()
        {
            _activities.Clear();
            _sleeping = false;
            EndProcess();
        }

        /// <summary>What dies with the app's process: the services it got from Forms' DependencyService and the messenger its view models listen to (a next start makes them anew).</summary>
        public static void EndProcess()
        {
            GalaSoft.MvvmLight.Messaging.Messenger.Reset();
            var implementations = (System.Collections.IDictionary)typeof(Xamarin.Forms.DependencyService)
                .GetField("DependencyImplementations", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            lock (implementations)
                foreach (object data in implementations.Values.Cast<object>().Where(d => d != null))
                    data.GetType().GetProperty("GlobalInstance").SetValue(data, null);
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        void OnRecorded(string what)
        {
            lock (_records)
                _records.Add(what);
        }

        bool Handles(Android.Net.Uri data)
        {
            List<IntentFilterAttribute> filters = _activityType.GetCustomAttributes<IntentFilterAttribute>().Where(f => f.DataScheme != null).ToList();
            return filters.Count == 0 || filters.Any(f => f.DataScheme == data.Scheme);
        }

        // "\"NAME WITH SPACES\" REST", or unquoted words of which the longest lead that names something is the NAME.
        static string TwoParts(string text, Func<string, string, string> action)
        {
            if (text.StartsWith("\""))
            {
                int close = text.IndexOf('"', 1);
                return close < 0 ? "unclosed quote" : action(text.Substring(1, close - 1), text.Substring(close + 1).Trim());
            }
            string[] words = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length < 2)
                return "say which one and what: NAME TEXT";
            string error = null;
            for (int lead = words.Length - 1; lead >= 1; lead--)
            {
                error = action(string.Join(" ", words.Take(lead)), string.Join(" ", words.Skip(lead)));
                if (error == null || !error.StartsWith("no field") && !error.StartsWith("no picker"))
                    return error;
            }
            return error;
        }

        static Type FindLauncher()
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().Concat(NearbyAssemblies()).Distinct())
            {
                if (assembly.GetReferencedAssemblies().All(a => a.Name != "Mono.Android"))
                    continue;
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                Type launcher = types.FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
                if (launcher != null)
                    return launcher;
            }
            return null;
        }

        static IEnumerable<Assembly> NearbyAssemblies()
        {
            foreach (string file in System.IO.Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                Assembly assembly = null;
                try { assembly = Assembly.LoadFrom(file); }
                catch (BadImageFormatException) { }
                if (assembly != null)
                    yield return assembly;
            }
        }
    }
}
