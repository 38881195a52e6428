// Stand-in for Android.App.Activity: one screen of the app; the host (the phone) drives its lifecycle through the Perform* calls.
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    public partial class Activity : ContextWrapper
    {
        Intent _intent;

        public Activity()
        {
        }

        protected Activity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Intent Intent
        {
            get => _intent;
            set => _intent = value;
        }

        public Window Window { get; } = new Window();

        public bool IsFinishing { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnRestart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        public virtual void OnBackPressed() => Finish();

        public virtual void Finish()
        {
            if (IsFinishing)
                return;
            IsFinishing = true;
            DeviceRecorder.Record("activity finished: " + GetType().FullName);
        }

        /// <summary>Stand-in extra: raised for each intent an activity starts, for the host (the system) to hand it to the activity that takes it.</summary>
        public static event Action<Intent> Started;

        public virtual void StartActivity(Intent intent)
        {
            DeviceRecorder.Record("intent started: " + intent);
            Started?.Invoke(intent);
        }

        /// <summary>Finishes this activity and those under it in the task.</summary>
        public void FinishAffinity() => Finish();

        /// <summary>The audio stream the volume keys control while this activity shows.</summary>
        public Android.Media.Stream VolumeControlStream { get; set; } = Android.Media.Stream.Ring;

        public void RunOnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread)
                action();
            else
                new Handler(Looper.MainLooper).Post(action);
        }

        // The system's side of the lifecycle (ActivityThread's perform* calls), used by the host.
        public void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);

        public void PerformStart() => OnStart();

        public void PerformRestart() => OnRestart();

        public void PerformResume() => OnResume();

        public void PerformPause() => OnPause();

        public void PerformStop() => OnStop();

        public void PerformDestroy() => OnDestroy();

        public void PerformNewIntent(Intent intent) => OnNewIntent(intent);
    }
}
