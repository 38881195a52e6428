using System;
using System.Collections.Generic;
using System.Linq;
using Bill.Controls.Containers.PanContainer;
using Bill.Models.Jeux;
using Bill.Tools.UI;
using Xamarin.Forms;

namespace Bill.UI.Jeux.Tombola.Game
{
    /// <summary>
    /// The unplayed tickets of the play modal, fanned out in one pile. A ticket can be dragged
    /// (BulletinPanRunning while it moves, BulletinPanCompleted when it is let go, with its centre
    /// in page coordinates) or flicked down towards the machine (BulletinPanVerticalSwipeDone, the
    /// ticket's view as sender); the page decides whether it is played and flies it with the
    /// animations below.
    /// </summary>
    public class TombolaBulletinsContainerPart : Grid
    {
        public static readonly BindableProperty BulletinsProperty = BindableProperty.Create(nameof(Bulletins), typeof(List<TombolaBulletin>), typeof(TombolaBulletinsContainerPart), null,
            propertyChanged: (bindable, oldValue, newValue) => ((TombolaBulletinsContainerPart)bindable).BuildBulletins());

        /// <summary>A pan mostly downwards and longer than this is a flick onto the machine.</summary>
        const double SwipeDistance = 80;
        const double FanAngle = 6;
        const double FanOffset = 12;

        bool _isDragEnabled = true;

        public event EventHandler<PanEventArgs> BulletinPanRunning;
        public event EventHandler<PanEventArgs> BulletinPanCompleted;
        public event EventHandler BulletinPanVerticalSwipeDone;

        public List<TombolaBulletin> Bulletins
        {
            get => (List<TombolaBulletin>)GetValue(BulletinsProperty);
            set => SetValue(BulletinsProperty, value);
        }

        public TimeSpan PlayAllBulletinsAnimationDuration { get; } = TimeSpan.FromMilliseconds(600);

        public void DisableDragNDrop() => _isDragEnabled = false;

        public void EnableDragNDrop() => _isDragEnabled = true;

        /// <summary>Moves the ticket's centre onto (x, y), page coordinates, shrinking it to nothing.</summary>
        public Animation AnimateBulletinToPosition(TombolaBulletinView bulletinView, double x, double y)
        {
            var center = bulletinView.GetAbsoluteCenterLocation();
            var animation = new Animation();
            animation.Add(0, 1, new Animation(value => bulletinView.TranslationX = value, bulletinView.TranslationX, bulletinView.TranslationX + x - center.X));
            animation.Add(0, 1, new Animation(value => bulletinView.TranslationY = value, bulletinView.TranslationY, bulletinView.TranslationY + y - center.Y));
            animation.Add(0, 1, new Animation(value => bulletinView.Scale = value, bulletinView.Scale, 0));
            return animation;
        }

        /// <summary>Flies every ticket, one after the other, onto (x, y); then <paramref name="onFinished"/>.</summary>
        public void AnimatteAllBulletinsToPosition(double x, double y, Action onFinished)
        {
            DisableDragNDrop();
            var views = Children.OfType<TombolaBulletinView>().Reverse().ToList();
            var animation = new Animation();
            for (var i = 0; i < views.Count; i++)
            {
                var begin = views.Count > 1 ? 0.5 * i / (views.Count - 1) : 0;
                animation.Add(begin, Math.Min(1, begin + 0.5), AnimateBulletinToPosition(views[i], x, y));
            }
            animation.Commit(this, "playAll", 16, (uint)PlayAllBulletinsAnimationDuration.TotalMilliseconds, Easing.CubicIn,
                (value, cancelled) => onFinished?.Invoke());
        }

        /// <summary>The played ticket leaves the pile; the others close up and can be dragged again.</summary>
        public void AnimateOtherBulletinsOnPLay(TombolaBulletinView playedBulletinView)
        {
            Children.Remove(playedBulletinView);
            Fan(true);
            EnableDragNDrop();
        }

        void BuildBulletins()
        {
            Children.Clear();
            foreach (var bulletin in Bulletins ?? new List<TombolaBulletin>())
            {
                var view = new TombolaBulletinView { BindingContext = bulletin };
                double totalX = 0, totalY = 0;
                var pan = new PanGestureRecognizer();
                pan.PanUpdated += (sender, e) =>
                {
                    if (!_isDragEnabled)
                        return;
                    if (e.StatusType == GestureStatus.Running)
                    {
                        totalX = e.TotalX;
                        totalY = e.TotalY;
                        view.TranslationX = totalX;
                        view.TranslationY = totalY;
                        var center = view.GetAbsoluteCenterLocation();
                        BulletinPanRunning?.Invoke(this, new PanEventArgs(view, center.X, center.Y));
                    }
                    else if (e.StatusType == GestureStatus.Completed || e.StatusType == GestureStatus.Canceled)
                    {
                        // Exactly one of the two events, so a ticket is never played twice.
                        if (totalY > SwipeDistance && totalY > 2 * Math.Abs(totalX))
                            BulletinPanVerticalSwipeDone?.Invoke(view, EventArgs.Empty);
                        else
                        {
                            var center = view.GetAbsoluteCenterLocation();
                            BulletinPanCompleted?.Invoke(this, new PanEventArgs(view, center.X, center.Y));
                        }
                        totalX = totalY = 0;
                    }
                };
                view.GestureRecognizers.Add(pan);
                Children.Add(view);
            }
            Fan(false);
            EnableDragNDrop();
        }

        /// <summary>Spreads the pile around its centre: each ticket turned and shifted a little more than the one under it.</summary>
        void Fan(bool animated)
        {
            var views = Children.OfType<TombolaBulletinView>().ToList();
            for (var i = 0; i < views.Count; i++)
            {
                var step = i - (views.Count - 1) / 2.0;
                views[i].Margin = new Thickness(Math.Max(0, step) * 2 * FanOffset, 0, Math.Max(0, -step) * 2 * FanOffset, 0);
                if (animated)
                    views[i].RotateTo(step * FanAngle, 250, Easing.CubicInOut);
                else
                    views[i].Rotation = step * FanAngle;
            }
        }
    }
}
