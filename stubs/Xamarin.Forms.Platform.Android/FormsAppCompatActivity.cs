// Stand-in for Xamarin.Forms.Platform.Android.FormsAppCompatActivity: runs a Forms Application in an activity (page, lifecycle, app links, back button).
using System;
using System.ComponentModel;
using Android.App;
using Android.Content;
using Android.OS;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// This stub derives from Activity, whereas the public class derives from AppCompatActivity.
    /// </summary>
    public class FormsAppCompatActivity : Activity
    {
        enum State { None, Create, Start, Restart, Resume, Pause, Stop, Destroy }

        Application _application;
        Platform _platform;
        State _previousState;
        State _currentState;

        /// <summary>
        /// This stub does not check that OnCreate ran first, whereas the public activity throws
        /// InvalidOperationException when LoadApplication comes before base.OnCreate.
        /// </summary>
        protected void LoadApplication(Application application)
        {
            if (_application != null)
                _application.PropertyChanged -= AppOnPropertyChanged;
            _application = application ?? throw new ArgumentNullException(nameof(application));
            Application.SetCurrentApplication(application);
            _platform?.Dispose();
            _platform = new Platform(application);
            application.PropertyChanged += AppOnPropertyChanged;
            _platform.SetPage(application.MainPage);
            CheckForAppLink(Intent);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetState(State.Create);
        }

        protected override void OnStart()
        {
            base.OnStart();
            SetState(State.Start);
        }

        protected override void OnRestart()
        {
            base.OnRestart();
            SetState(State.Restart);
        }

        protected override void OnResume()
        {
            base.OnResume();
            SetState(State.Resume);
        }

        protected override void OnPause()
        {
            SetState(State.Pause);
            base.OnPause();
        }

        protected override void OnStop()
        {
            SetState(State.Stop);
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            if (_application != null)
                _application.PropertyChanged -= AppOnPropertyChanged;
            _platform?.Dispose();
            SetState(State.Destroy);
            base.OnDestroy();
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            CheckForAppLink(intent);
        }

        public override void OnBackPressed()
        {
            if (_platform != null && _platform.SendBackButtonPressed())
                return;
            base.OnBackPressed();
        }

        void AppOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Application.MainPage))
                _platform.SetPage(_application.MainPage);
        }

        void CheckForAppLink(Intent intent)
        {
            if (intent?.Action != Intent.ActionView || string.IsNullOrWhiteSpace(intent.DataString))
                return;
            _application?.SendOnAppLinkRequestReceived(new Uri(intent.DataString));
        }

        void SetState(State state)
        {
            _previousState = _currentState;
            _currentState = state;
            if (_application == null)
                return;
            if (_previousState == State.Create && _currentState == State.Start)
                _application.SendStart();
            else if (_previousState == State.Restart && _currentState == State.Start)
                _application.SendResume();
            else if (_previousState == State.Pause && _currentState == State.Stop)
                _application.SendSleep();
        }
    }
}
