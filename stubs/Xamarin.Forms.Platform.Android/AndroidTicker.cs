// Stand-in for the Forms Android ticker: animation frames every 16 ms on the main Looper.
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    internal class AndroidTicker : Ticker
    {
        static AndroidTicker _instance;
        Looper _looper;
        int _generation;
        bool _enabled;

        public AndroidTicker()
        {
            _instance = this;
        }

        /// <summary>Moves running frames onto a new main looper (a new activity after the old main thread ended).</summary>
        internal static void Rearm()
        {
            AndroidTicker ticker = _instance;
            if (ticker != null && ticker._enabled && ticker._looper != Looper.MainLooper)
                ticker.Schedule(++ticker._generation);
        }

        protected override void EnableTimer()
        {
            if (_enabled)
                return;
            _enabled = true;
            Schedule(++_generation);
        }

        protected override void DisableTimer()
        {
            _enabled = false;
            _generation++;
        }

        void Schedule(int generation)
        {
            _looper = Looper.MainLooper;
            AndroidPlatformServices.PostDelayed(() =>
            {
                if (generation != _generation)
                    return;
                SendSignals();
                if (generation == _generation)
                    Schedule(generation);
            }, 16);
        }
    }
}
