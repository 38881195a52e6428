// Stand-in for Lottie.Forms' AnimationView: plays its named animation for a nominal second (no frames are drawn), looping or raising OnFinish.
using System;
using Xamarin.Forms;

namespace Lottie.Forms
{
    public class AnimationView : View
    {
        /// <summary>The animation files are not read here, so every animation lasts this long.</summary>
        public static readonly TimeSpan NominalDuration = TimeSpan.FromSeconds(1);

        public static readonly BindableProperty AnimationProperty = BindableProperty.Create(nameof(Animation), typeof(string), typeof(AnimationView), null,
            propertyChanged: (b, o, n) => ((AnimationView)b).StartIfAutoPlay());
        public static readonly BindableProperty AutoPlayProperty = BindableProperty.Create(nameof(AutoPlay), typeof(bool), typeof(AnimationView), false,
            propertyChanged: (b, o, n) => ((AnimationView)b).StartIfAutoPlay());
        public static readonly BindableProperty LoopProperty = BindableProperty.Create(nameof(Loop), typeof(bool), typeof(AnimationView), false);
        public static readonly BindableProperty ProgressProperty = BindableProperty.Create(nameof(Progress), typeof(float), typeof(AnimationView), 0f);
        public static readonly BindableProperty IsPlayingProperty = BindableProperty.Create(nameof(IsPlaying), typeof(bool), typeof(AnimationView), false);

        public string Animation { get => (string)GetValue(AnimationProperty); set => SetValue(AnimationProperty, value); }
        public bool AutoPlay { get => (bool)GetValue(AutoPlayProperty); set => SetValue(AutoPlayProperty, value); }
        public bool Loop { get => (bool)GetValue(LoopProperty); set => SetValue(LoopProperty, value); }
        public float Progress { get => (float)GetValue(ProgressProperty); set => SetValue(ProgressProperty, value); }
        public bool IsPlaying { get => (bool)GetValue(IsPlayingProperty); set => SetValue(IsPlayingProperty, value); }

        public event EventHandler OnPlay;
        public event EventHandler OnFinish;

        // Each Play or Pause starts a new run; a timer of an older run does nothing.
        int _run;

        void StartIfAutoPlay()
        {
            if (AutoPlay && !string.IsNullOrEmpty(Animation) && !IsPlaying)
                Play();
        }

        /// <summary>A run that does not loop ends after the nominal duration with OnFinish.</summary>
        public void Play()
        {
            var run = ++_run;
            IsPlaying = true;
            OnPlay?.Invoke(this, EventArgs.Empty);
            Device.StartTimer(NominalDuration, () =>
            {
                // A run looping by then plays on until paused.
                if (run != _run || Loop)
                    return false;
                Progress = 1;
                IsPlaying = false;
                OnFinish?.Invoke(this, EventArgs.Empty);
                return false;
            });
        }

        public void Pause()
        {
            _run++;
            IsPlaying = false;
        }
    }
}
