/*
 * Lets its content be dragged horizontally toward one side and then snaps it open or shut. A
 * gesture source calls InvokeHorizontalSwipe with each cumulative pan translation, which moves the
 * container relative to _startingPointTranslationX and raises OnHorizontalSwipe. At the end it
 * calls InvokeSwipeEnded, which animates to the open or closed position, records that as the next
 * starting point and raises OnSwipeEnded. Open means slid out by full width, or offset by
 * PartialThreshold when HasPartialThreshold is set. Both calls pass false or true to
 * ManageParentPullToRefresh for an enclosing RefreshView or ListView; CompleteSwipe opens or
 * closes from code, and a new BindingContext resets to closed.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Bill.Tools.UI;

namespace Bill.Controls.Containers
{
    public class SwipeableContainer : Grid
    {
        /// <summary>
        /// The distance a partial swipe opens to; without HasPartialThreshold it is also the drag
        /// needed to open, with it half of it suffices.
        /// </summary>
        public static readonly BindableProperty PartialThresholdProperty = BindableProperty.Create(
        "PartialThreshold", typeof(double), typeof(SwipeableContainer), 120d, BindingMode.TwoWay);

        public static readonly BindableProperty HasPartialThresholdProperty = BindableProperty.Create(
        "HasPartialThreshold", typeof(bool), typeof(SwipeableContainer), false, BindingMode.TwoWay);

        public static readonly BindableProperty IsSwipeEnabledProperty = BindableProperty.Create(
            "IsSwipeEnabled", typeof(bool), typeof(SwipeableContainer), true, BindingMode.TwoWay);

        public static readonly BindableProperty SwipeDirectionProperty = BindableProperty.Create(
            "SwipeDirection", typeof(SwipeDirectionConfig), typeof(SwipeableContainer), SwipeDirectionConfig.LeftToRight, BindingMode.TwoWay);

        /// <summary>
        /// TranslationX at rest when a gesture begins: 0 when closed, the open offset after an
        /// opening swipe; pan translations are added to it.
        /// </summary>
        private double _startingPointTranslationX;
        /// <summary>
        /// Last pull-to-refresh state applied; it starts false.
        /// </summary>
        private bool _isPullRefreshEnable;
        public double PartialThreshold
        {
            get { return (double)GetValue(PartialThresholdProperty); }
            set { SetValue(PartialThresholdProperty, value); }
        }

        public SwipeDirectionConfig SwipeDirection
        {
            get { return (SwipeDirectionConfig)GetValue(SwipeDirectionProperty); }
            set { SetValue(SwipeDirectionProperty, value); }
        }

        public bool HasPartialThreshold
        {
            get { return (bool)GetValue(HasPartialThresholdProperty); }
            set { SetValue(HasPartialThresholdProperty, value); }
        }

        public bool IsSwipeEnabled
        {
            get { return (bool)GetValue(IsSwipeEnabledProperty); }
            set { SetValue(IsSwipeEnabledProperty, value); }
        }

        public event EventHandler<SwipeEventArgs> OnHorizontalSwipe;
        public event EventHandler<SwipeEndEventArgs> OnSwipeEnded;

        public enum TranslationWay { None, LeftToRight, RightToLeft }
        public enum SwipeAnimation { Open, Close }
        public enum SwipeDirectionConfig { LeftToRight, RightToLeft }

        /// <summary>
        /// Direction of the last accepted move, used only to ignore reversals smaller than 5 units.
        /// </summary>
        private TranslationWay _currentTranslationWay;

        private void ManageParentPullToRefresh(bool isEnabled)
        {
            // Skips the ancestor lookup when isEnabled equals the value last recorded here.
            if (_isPullRefreshEnable == isEnabled)
                return;

            _isPullRefreshEnable = isEnabled;

            // A RefreshView ancestor and a ListView ancestor are both updated if present.
            RefreshView listRefreshview = this.GetContainingView<RefreshView>();
            if (listRefreshview != null)
            {
                listRefreshview.IsEnabled = isEnabled;
            }

            ListView list = this.GetContainingView<ListView>();
            if (list != null)
            {
                list.IsPullToRefreshEnabled = isEnabled;
            }
        }

        public void InvokeHorizontalSwipe(double translation)
        {
            if (!IsSwipeEnabled)
                return;
            ManageParentPullToRefresh(false);
            // Example: resting partially open right-to-left at -120, a pan of +50 gives -70.
            var newTranslation = _startingPointTranslationX + translation;

            // Re-arms InvokeSwipeEnded for this gesture, even one that only goes the wrong way, so
            // its end gives pull-to-refresh back.
            _swipeEnded = false;

            // Moves that would cross the closed position to the disallowed side are dropped, so
            // with RightToLeft the container stays at or left of 0.
            if (SwipeDirection == SwipeDirectionConfig.RightToLeft && newTranslation > 0)
                return;
            else if (SwipeDirection == SwipeDirectionConfig.LeftToRight && newTranslation < 0)
                return;

            if (_currentTranslationWay == TranslationWay.None)
                _currentTranslationWay = TranslationX < newTranslation ? TranslationWay.LeftToRight : TranslationWay.RightToLeft;
            else if (_currentTranslationWay == TranslationWay.LeftToRight && TranslationX > newTranslation)
            {
                // A reversal under 5 units is taken as jitter and not applied.
                if (Math.Abs(TranslationX - newTranslation) < 5)
                    return;

                _currentTranslationWay = TranslationWay.RightToLeft;
            }
            else if (_currentTranslationWay == TranslationWay.RightToLeft && TranslationX < newTranslation)
            {
                if (Math.Abs(newTranslation - TranslationX) < 5)
                    return;

                _currentTranslationWay = TranslationWay.LeftToRight;
            }

            TranslationX = newTranslation;

            // Delta is the raw pan translation, not the resulting position.
            OnHorizontalSwipe?.Invoke(this, new SwipeEventArgs() { Delta = translation });
        }

        /// <summary>
        /// Set once a swipe is finalized, so repeated end calls do nothing until
        /// InvokeHorizontalSwipe clears it.
        /// </summary>
        private bool _swipeEnded;
        public async Task InvokeSwipeEnded(bool force = false)
        {
            if (!IsSwipeEnabled)
                return;
            if (_swipeEnded)
                return;

            ManageParentPullToRefresh(true);

            _swipeEnded = true;

            double thresholdForCheck;

            // With force the threshold is the starting offset: from closed (0) any displacement
            // opens, while from open at 120 the container closes unless it now rests beyond 120.
            if (force)
                thresholdForCheck = Math.Abs(_startingPointTranslationX);
            else if (HasPartialThreshold)
                thresholdForCheck = PartialThreshold / 2;
            else
                thresholdForCheck = PartialThreshold;

            // Absolute value lets one test serve both directions.
            var isOverThresold = Math.Abs(TranslationX) > thresholdForCheck;

            if (isOverThresold)
            {
                if (!HasPartialThreshold)
                    await this.TranslateTo(SwipeDirection == SwipeDirectionConfig.LeftToRight ? Width + Margin.Left + Margin.Right : -(Width + Margin.Left + Margin.Right), 0, 250, Easing.SinIn);
                else
                    await this.TranslateTo(SwipeDirection == SwipeDirectionConfig.LeftToRight ? PartialThreshold : -PartialThreshold, 0, 250, Easing.SinIn);

                // Runs on the main thread after the open animation, passing the binding context as
                // its own argument; a close never calls it.
                Device.BeginInvokeOnMainThread(() =>
                {
                    (this.BindingContext as ISwipeableItem)?.OnSwippedAction((ISwipeableItem)this.BindingContext);
                });
            }
            else
            {
                await this.TranslateTo(0, 0, 250, Easing.SinIn);
            }

            // Recorded after animating so the next gesture starts from where the container now
            // rests.
            _startingPointTranslationX = TranslationX;

            OnSwipeEnded?.Invoke(this, new SwipeEndEventArgs { IsOpen = isOverThresold });
        }

        protected override void OnBindingContextChanged()
        {
            // A reused container shows its new content closed, with no animation and no events.
            TranslationX = 0;
            _startingPointTranslationX = 0;
            base.OnBindingContextChanged();
        }

        /// <summary>
        /// Completes to close or open the container by animation
        /// </summary>
        /// <param name="swipeAnimation">The animation to the container (Open/Close)</param>
        internal void CompleteSwipe(SwipeAnimation swipeAnimation, uint duration = 300)
        {
            double translateTo;
            // Same targets as InvokeSwipeEnded, but no event or OnSwippedAction is raised here.
            if (swipeAnimation == SwipeAnimation.Open)
            {
                if (HasPartialThreshold)
                    translateTo = SwipeDirection == SwipeDirectionConfig.LeftToRight ? PartialThreshold : -PartialThreshold;
                else
                    translateTo = SwipeDirection == SwipeDirectionConfig.LeftToRight ? Width + Margin.Left + Margin.Right : -(Width + Margin.Left + Margin.Right);
            }
            else
            {
                translateTo = 0;
            }

            // Posted to the main thread, so the method returns before animating; the starting
            // point updates only once the animation ends.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await this.TranslateTo(translateTo, 0, duration, Easing.SinIn);
                _startingPointTranslationX = TranslationX;
            });
        }
    }
}
