/*
 * Runs a modal where the user plays tombola bulletins, either one at a time by dragging or swiping
 * it onto the machine area, or all at once with a tap. Both paths move the bulletin views to the
 * centre of the static machine animation and play screen and water animations. They then show the
 * bulletin number or count and ask the view model to play. The view model's server-response events
 * drive the outcome: a check or error animation, then either closing the modal, sliding the other
 * bulletins away, or restoring the bulletin. The _isPlayAll flag, shared across these handlers,
 * decides which branch each step takes.
 */
#pragma warning disable RCS1163 // Unused parameter.
#pragma warning disable IDE0060 // Remove unused parameter

using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Bill.Controls.Containers.PanContainer;
using Bill.Data;
using Bill.Models.Jeux;
using Bill.Services;
using Bill.Tools.Framework;
using static Bill.Tools.Messages.Msg;
using Bill.Tools.UI;
using GalaSoft.MvvmLight.Messaging;
using Lottie.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Jeux.Tombola.Game
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TombolaPlayBulletinsModalView
    {
        private TombolaPlayBulletinsModalViewModel _viewModel;

        /// <summary>
        /// Bulletin count taken before the play-all animation starts, so the label shows how many
        /// bulletins were sent.
        /// </summary>
        private int _bulletinsCount;
        /// <summary>
        /// The bulletin played on the single path; it is read when the server responds and set back
        /// to null once that response is handled.
        /// </summary>
        private TombolaBulletinView _singleBulletinView;
        /// <summary>
        /// Selects the play-all branch in the label margin, in the number text and in the finish
        /// handlers. It also blocks a second play-all tap until a check or error animation ends.
        /// </summary>
        private bool _isPlayAll;

        public TombolaPlayBulletinsModalView() : base( /* hasTopHairLine= */false, /* hasBottomHairLine=*/ false)
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (BindingContext != null)
            {
                // Any BindingContext that is not a TombolaPlayBulletinsModalViewModel makes this
                // cast throw InvalidCastException.
                _viewModel = (TombolaPlayBulletinsModalViewModel) BindingContext;

                _viewModel.OnSinglePlayServerResponse += ViewModelOnSinglePlayServerResponse;
                _viewModel.OnPlayAllServerResponse += ViewModelOnPlayAllServerResponse;
            }
        }

        private void GridAnimationsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == HeightRequestProperty.PropertyName)
            {
                SetLabelMargin();
            }
        }

        /// <summary>
        /// Places the number label relative to the machine height, with different ratios for each
        /// path. For a HeightRequest of 200, play-all gives a left margin of 92 and a bottom margin
        /// of 42, while the single path gives 100 and 50.
        /// </summary>
        private void SetLabelMargin()
        {
            if (_isPlayAll)
            {
                BulletinsNumber.Margin = new Thickness(this.GridAnimations.HeightRequest * 0.46, 0, 0,
                    this.GridAnimations.HeightRequest * 0.21);
            }
            else
            {
                BulletinsNumber.Margin = new Thickness(this.GridAnimations.HeightRequest * 0.5, 0, 0,
                    this.GridAnimations.HeightRequest * 0.25);
            }
        }

        public void PlayAllTapped(object sender, EventArgs e)
        {
            if (_isPlayAll)
            {
                return;
            }

            // Without a view model or a network connection, the user only sees a warning banner
            // and nothing is animated or sent.
            if (_viewModel == null || !_viewModel.IsNetworkConnected)
            {
                Messenger.Default.Send(new DisplayStatusMessage(TextResources.Commun_Bandeau_PasInternet,
                    DisplayStatusMessage.Severity.Warning));
                return;
            }

            _isPlayAll = true;

            // IsDragging stays true during the group animation and is cleared only when every
            // bulletin has reached the machine.
            _viewModel.IsDragging = true;

            var fixAnimCenter = UIHelper.GetAbsoluteCenterLocation(AnimationFix);
            var centerX = fixAnimCenter.X;
            var centerY = fixAnimCenter.Y;

            // The count must be read here, before the container animates and later changes its
            // bulletins.
            _bulletinsCount = TombolaBulletinsContainerPart.Bulletins.Count;

            SetLabelMargin();
           
            // The target is the absolute centre of AnimationFix, so every bulletin converges on
            // the static machine picture. The completion callback is marshalled to the UI thread
            // before it touches the views.
            this.TombolaBulletinsContainerPart.AnimatteAllBulletinsToPosition(centerX, centerY, () =>
            {
                ThreadHelper.InvokeOnUIThread(() =>
                {
                    _viewModel.IsDragging = false;

                    AnimationScreen.Pause();
                    AnimationScreen.Opacity = 0;

                    AnimateIdBulletinsAndCheckForPlayAll().FireAndForget();
                });
            });

            // The screen and water animations are revealed 250 ms after the bulletins start
            // moving. This runs on a background continuation, so it too is dispatched to the UI
            // thread.
            Task.Delay(250).ContinueWith(g =>
            {
                ThreadHelper.InvokeOnUIThread(() =>
                {
                    AnimationScreen.Opacity = 1;
                    AnimationWater.Opacity = 1;

                    AnimationScreen.Play();
                    AnimationWater.Play();
                });
            });
        }

        private void TombolaBulletinsContainerPartPanRunning(object sender, PanEventArgs e)  {
            // Reports live whether the dragged bulletin's centre is over the machine, which the
            // view model exposes through IsDragging.
            if (IsOnUrne(e.NewXCenter, e.NewYCenter))
                _viewModel.IsDragging = true;
            else
                _viewModel.IsDragging = false;
        }

        private void TombolaBulletinsContainerPartPanCompleted(object sender, PanEventArgs panEventArgs)
        {
            if (_viewModel == null)
            {
                ResetTranslation(panEventArgs.ElementPan);
            }
            else
            {
                if (IsOnUrne(panEventArgs.NewXCenter, panEventArgs.NewYCenter))
                {
                    // A drop over the machine plays that single bulletin, and any other drop snaps
                    // it back to its slot.
                    PlaySingleBulletinTransition((TombolaBulletinView) panEventArgs.ElementPan);
                }
                else
                {
                    ResetTranslation(panEventArgs.ElementPan);
                }
            }
        }

        private void ResetTranslation(View movingBulletinView)
        {
            // Animates the translation back to zero over 250 ms, returning the bulletin to its
            // original layout position.
            movingBulletinView.TranslateTo(0, 0, 250, Easing.CubicInOut);
        }

        private void TombolaBulletinsContainerPartVerticalSwipeDone(object sender, EventArgs e)
        {
            PlaySingleBulletinTransition((TombolaBulletinView) sender);
        }

        private void PlaySingleBulletinTransition(TombolaBulletinView bulletinView)
        {
            // The view's BindingContext is expected to be a TombolaBulletin; VerifyContext decides
            // whether it can be played.
            var bulletinModel = ((TombolaBulletin) bulletinView.BindingContext);

            if (!_viewModel.VerifyContext(bulletinModel))
            {
                ResetTranslation(bulletinView);
                _viewModel.IsDragging = false;
            }
            else
            {
                _singleBulletinView = bulletinView;
                _isPlayAll = false;

                var fixAnimCenter = UIHelper.GetAbsoluteCenterLocation(AnimationFix);
                var fixAnimCenterX = fixAnimCenter.X;
                var fixAnimCenterY = fixAnimCenter.Y;

                SetLabelMargin();

                // Further drags are disabled while this bulletin is in play; only the single-play
                // failure path turns them back on.
                TombolaBulletinsContainerPart.DisableDragNDrop();

                // The single move reuses the play-all duration at a 16 ms frame rate. Its finish
                // callback shows the bulletin number and then calls the server.
                TombolaBulletinsContainerPart.AnimateBulletinToPosition(bulletinView, fixAnimCenterX, fixAnimCenterY)
                    .Commit(/* owner= */this, /* name= */"animation", /* rate= */16,
                        /* length= */(uint) TombolaBulletinsContainerPart.PlayAllBulletinsAnimationDuration
                            .TotalMilliseconds,
                        /* easing= */null, (unused, unused2) =>
                        {
                            _viewModel.IsDragging = false;

                            AnimationScreen.Pause();
                            AnimationScreen.Opacity = 0;

                            AnimateIdBulletinsAndCheckForPlayAll(bulletinIdForSingleCase: bulletinModel.Number.ToString())
                                .FireAndForget();
                        });


                // The delay here is 50 ms rather than 250 ms, so the screen effects appear almost
                // as soon as the single bulletin starts moving.
                Task.Delay(50).ContinueWith(g =>
                {
                    ThreadHelper.InvokeOnUIThread(() =>
                    {
                        AnimationScreen.Opacity = 1;
                        AnimationWater.Opacity = 1;

                        AnimationScreen.Play();
                        AnimationWater.Play();
                    });
                });
            }
        }

        public bool IsOnUrne(double x, double y)
        {
            // Strict comparisons mean a centre lying exactly on an edge counts as outside the
            // machine.
            return GridAnimations.Bounds.Left < x && x < GridAnimations.Bounds.Right && GridAnimations.Bounds.Top < y &&
                   y < GridAnimations.Bounds.Bottom;
        }

        public void AnimationShakeMachine_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var animation = (AnimationView) sender;
            // Reacts only once the animation has a size. Removing each handler before adding it
            // keeps repeated size changes from attaching duplicates, though each such change
            // starts the shake again.
            if (e.PropertyName == "Height" || e.PropertyName == "Width")
            {
                AnimationShakeMachine.OnFinish -= AnimationViewStart_OnFinish;
                AnimationShakeMachine.OnFinish += AnimationViewStart_OnFinish;
                AnimationShakeMachine.OnPlay -= AnimationViewStart_OnPlay;
                AnimationShakeMachine.OnPlay += AnimationViewStart_OnPlay;
                AnimationShakeMachine.Play();
            }
        }

        private void AnimationViewStart_OnPlay(object sender, EventArgs e)
        {
            // Swaps the static machine for the shaking one and starts the floating clover, which
            // keeps looping afterwards.
            AnimationFix.Opacity = 0;
            AnimationShakeMachine.Opacity = 1;
            AnimationFloatingClover.Opacity = 1;
            AnimationFloatingClover.Play();
            AnimationFloatingClover.Loop = true;
        }

        private void AnimationViewStart_OnFinish(object sender, EventArgs e)
        {
            AnimationShakeMachine.Opacity = 0;
            AnimationFix.Opacity = 1;
        }

        private void AnimationScreen_OnFinish(object sender, EventArgs e)
        {
            AnimationScreen.Opacity = 0;
        }

        private void AnimationWater_OnFinish(object sender, EventArgs e)
        {
            AnimationWater.Opacity = 0;
        }

        /// <summary>
        /// Shows the number or the count on the label and waits for the 250 ms fade-in to finish,
        /// then starts the server call. For play-all the text uses the singular form when the count
        /// is 1 and the plural otherwise.
        /// </summary>
        private async Task AnimateIdBulletinsAndCheckForPlayAll(string bulletinIdForSingleCase = null)
        {
            if (_isPlayAll)
            {
                if (_bulletinsCount == 1)
                    BulletinsNumber.Text = $"{_bulletinsCount}\nbulletin\njoué";
                else
                    BulletinsNumber.Text = $"{_bulletinsCount}\nbulletins\njoués";

                await BulletinsNumber.FadeTo(1, 250, Easing.SinIn);
                _viewModel?.PlayAllCommand?.Execute(null);
            }
            else
            {
                BulletinsNumber.Text = bulletinIdForSingleCase ?? "";
                await BulletinsNumber.FadeTo(1, 250, Easing.SinIn);
                // On the single path, _singleBulletinView was set by PlaySingleBulletinTransition
                // before its animation committed.
                _viewModel.CallPlayBulletin((TombolaBulletin) _singleBulletinView.BindingContext).FireAndForget();
            }
        }

        private void ViewModelOnPlayAllServerResponse(object sender, bool serverResponse)
        {
            BulletinsNumber.FadeTo(0, 250, Easing.SinIn);

            if (serverResponse)
            {
                AnimationCheck.Opacity = 1;
                AnimationCheck.Play();
            }
            else
            {
                AnimationErrorCheck.Opacity = 1;
                AnimationErrorCheck.Play();
                // After a failed play-all, the game is replaced and the view model reloads through
                // OnAppearingAsync. _isPlayAll is cleared only when the error animation finishes.
                _viewModel.CurrentGame = new TombolaGame();
                _viewModel.OnAppearingAsync().FireAndForget();
            }
        }

        private void ViewModelOnSinglePlayServerResponse(object sender, bool serverResponse)
        {
            BulletinsNumber.FadeTo(0, 250, Easing.SinIn);

            if (serverResponse)
            {
                AnimationCheck.Opacity = 1;
                AnimationCheck.Play();
                // On success, the remaining bulletins are animated around the played one, and the
                // reference is dropped.
                TombolaBulletinsContainerPart.AnimateOtherBulletinsOnPLay(_singleBulletinView);
                _singleBulletinView = null;
            }
            else
            {
                // On failure, the bulletin slides from its current translation back to its slot
                // while its scale grows from 0 to 1. All three run together over 250 ms.
                var forgeAnimationLeft = new Animation(value => { _singleBulletinView.TranslationX = value; },
                    _singleBulletinView.TranslationX, 0);

                var forgeAnimationTop = new Animation(value => { _singleBulletinView.TranslationY = value; },
                    _singleBulletinView.TranslationY, 0);

                var forgeAnimationScale = new Animation(value => { _singleBulletinView.Scale = value; }, 0, 1);

                var animation = new Animation();
                animation.Add(0, 1, forgeAnimationLeft);
                animation.Add(0, 1, forgeAnimationTop);
                animation.Add(0, 1, forgeAnimationScale);

                animation.Commit(/* owner= */this, /* name= */"compositeAnimation", /* rate= */16, /* length= */250,
                    /* easing= */null, (unused, unused2) =>
                    {
                        AnimationErrorCheck.Opacity = 1;
                        AnimationErrorCheck.Play();

                        // Undoes the DisableDragNDrop call from PlaySingleBulletinTransition, so
                        // the user can try again.
                        TombolaBulletinsContainerPart.EnableDragNDrop();
                        _singleBulletinView = null;
                    });
            }
        }

        private void AnimationErrorCheck_OnFinish(object sender, EventArgs e)
        {
            AnimationErrorCheck.Opacity = 0;
            // Rewinding Progress to 0 and pausing leaves the error animation ready to replay from
            // its start.
            AnimationErrorCheck.Progress = 0;
            AnimationErrorCheck.Pause();

            // A failed play-all keeps the modal open and only allows another play-all tap.
            if (_isPlayAll)
            {
                _isPlayAll = false;
            }
        }

        private void AnimationCheck_OnFinish(object sender, EventArgs e)
        {
            AnimationCheck.Opacity = 0;
            AnimationCheck.Progress = 0;
            AnimationCheck.Pause();

            // Only a successful play-all closes the modal. After a single success it stays open so
            // the other bulletins can still be played.
            if (_isPlayAll)
            {
                DependencyService.Get<NavigationService>().PopModal();
                _isPlayAll = false;
            }
        }
    }
}
