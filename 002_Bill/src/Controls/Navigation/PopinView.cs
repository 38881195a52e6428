/*
 * Puts a 60% black BoxView and a rounded white Frame above it in one Grid, and hosts ChildContent
 * inside that frame. Five bindable properties share the Changed callback, which reruns Arrange to
 * rebuild the frame's content, size, placement, margin, corners and look from the current values,
 * so those properties can be set in any order. The background tap closes the popup through Close.
 * OnAppearing and OnDisappearing are passed on to a ViewModelExtended binding context, but nothing
 * in this class calls them.
 */
using System.Windows.Input;
using Bill.Services;
using Xamarin.Forms;

namespace Bill.Controls.Navigation
{
    /// <summary>
    /// A popup laid over the current screen: a dimmed background and, in its middle, a frame
    /// holding ChildContent (or the content alone over the whole screen). A tap on the background
    /// closes it when CloseWhenBackgroundIsClicked is set; closing runs CloseCommandOverride if
    /// set, otherwise pops the popup.
    /// </summary>
    public class PopinView : ContentView
    {
        public static readonly BindableProperty ChildContentProperty = BindableProperty.Create(nameof(ChildContent), typeof(View), typeof(PopinView), null, propertyChanged: Changed);
        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty = BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopinView), false);
        /// <summary>
        /// -1 means no size request, so by default the centred frame takes the size of its content.
        /// </summary>
        public static readonly BindableProperty ContentHeightRequestProperty = BindableProperty.Create(nameof(ContentHeightRequest), typeof(double), typeof(PopinView), -1d, propertyChanged: Changed);
        public static readonly BindableProperty ContentWidthRequestProperty = BindableProperty.Create(nameof(ContentWidthRequest), typeof(double), typeof(PopinView), -1d, propertyChanged: Changed);
        public static readonly BindableProperty IsContentFullscreenProperty = BindableProperty.Create(nameof(IsContentFullscreen), typeof(bool), typeof(PopinView), false, propertyChanged: Changed);
        public static readonly BindableProperty IsFrameVisibleProperty = BindableProperty.Create(nameof(IsFrameVisible), typeof(bool), typeof(PopinView), true, propertyChanged: Changed);
        public static readonly BindableProperty CloseCommandOverrideProperty = BindableProperty.Create(nameof(CloseCommandOverride), typeof(ICommand), typeof(PopinView));

        /// <summary>
        /// From the constructor on, Arrange overwrites CornerRadius, BackgroundColor and HasShadow.
        /// Only Padding 0 and the clipping keep the values written here; the clipping keeps
        /// ChildContent inside the rounded corners.
        /// </summary>
        readonly Frame _frame = new Frame { Padding = 0, CornerRadius = 8, HasShadow = true, IsClippedToBounds = true, BackgroundColor = Color.White };

        public View ChildContent { get => (View)GetValue(ChildContentProperty); set => SetValue(ChildContentProperty, value); }

        public bool CloseWhenBackgroundIsClicked { get => (bool)GetValue(CloseWhenBackgroundIsClickedProperty); set => SetValue(CloseWhenBackgroundIsClickedProperty, value); }

        public double ContentHeightRequest { get => (double)GetValue(ContentHeightRequestProperty); set => SetValue(ContentHeightRequestProperty, value); }

        public double ContentWidthRequest { get => (double)GetValue(ContentWidthRequestProperty); set => SetValue(ContentWidthRequestProperty, value); }

        public bool IsContentFullscreen { get => (bool)GetValue(IsContentFullscreenProperty); set => SetValue(IsContentFullscreenProperty, value); }

        public bool IsFrameVisible { get => (bool)GetValue(IsFrameVisibleProperty); set => SetValue(IsFrameVisibleProperty, value); }

        public ICommand CloseCommandOverride { get => (ICommand)GetValue(CloseCommandOverrideProperty); set => SetValue(CloseCommandOverrideProperty, value); }

        /// <summary>Set by NavigationService: the popup sits over the whole application, not over the current tab or modal.</summary>
        public bool TopMost { get; set; }

        public PopinView()
        {
            // Alpha 0.6 lets the screen behind show through. The BoxView is the Grid's first
            // child, so the frame is drawn above it.
            var background = new BoxView { BackgroundColor = Color.FromRgba(0, 0, 0, 0.6) };
            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) =>
            {
                // The flag is read at tap time, so changing it while the popup is open takes
                // effect at once. It defaults to false, so by default a tap outside the frame does
                // nothing.
                if (CloseWhenBackgroundIsClicked)
                    Close();
            };
            background.GestureRecognizers.Add(tap);
            Content = new Grid { Children = { background, _frame } };
            // Runs once here because no callback fires for the default values; it gives the frame
            // its centred look with a margin of 20 and rounded corners before any property is set.
            Arrange();
        }

        public void Close()
        {
            // The override is executed with a null parameter and replaces the pop entirely, so if
            // the command does not remove the popup, the popup stays on screen.
            if (CloseCommandOverride != null)
                CloseCommandOverride.Execute(null);
            else
                DependencyService.Get<NavigationService>().PopPopin();
        }

        /// <summary>
        /// Public and virtual so the code that shows the popup can pass page appearance on to it,
        /// and a subclass can add to it.
        /// </summary>
        public virtual void OnAppearing()
        {
            (BindingContext as ViewModelExtended)?.OnAppearing();
        }

        public virtual void OnDisappearing()
        {
            (BindingContext as ViewModelExtended)?.OnDisappearing();
        }

        static void Changed(BindableObject bindable, object oldValue, object newValue) => ((PopinView)bindable).Arrange();

        void Arrange()
        {
            _frame.Content = ChildContent;
            var fullscreen = IsContentFullscreen;
            // Full screen: Fill in both directions, no size request, no margin and no corners, so
            // the frame covers the whole grid. Otherwise the frame is centred at the requested
            // size with a margin of 20.
            _frame.HorizontalOptions = _frame.VerticalOptions = fullscreen ? LayoutOptions.Fill : LayoutOptions.Center;
            _frame.WidthRequest = fullscreen ? -1 : ContentWidthRequest;
            _frame.HeightRequest = fullscreen ? -1 : ContentHeightRequest;
            _frame.Margin = fullscreen ? 0 : 20;
            _frame.CornerRadius = fullscreen ? 0 : 8;
            // When the frame is not visible it is transparent and has no shadow, so ChildContent
            // appears to float directly on the dimmed background.
            _frame.BackgroundColor = IsFrameVisible ? Color.White : Color.Transparent;
            _frame.HasShadow = IsFrameVisible;
        }
    }
}
