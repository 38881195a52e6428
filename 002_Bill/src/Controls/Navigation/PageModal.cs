/*
 * Hosts a modal page inside the "ModalTemplate" control template and wires the template's parts to
 * the page. When the template's children are added, the page finds the nav view, the no-connection
 * view and a Skia canvas by name. The back-behaviour bindable properties and the NavButtons setter
 * then forward their values to that nav view. On appearing, the page hands the view model to the
 * nav and front content, shows the offline view when needed, listens for NoConnectionNoData
 * changes and may switch the Android soft-input mode. On disappearing, it removes the listener and
 * restores the saved mode.
 */
using System.ComponentModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Application = Xamarin.Forms.Application;
using Bill.Services.Abstract;
using SkiaSharp.Views.Forms;

namespace Bill.Controls.Navigation
{
    public class PageModal : PageExtended
    {
        public static readonly BindableProperty FrontContentProperty =
            BindableProperty.Create(nameof(FrontContent),
                typeof(View), typeof(PageModal), null, BindingMode.TwoWay);

        public View FrontContent
        {
            get => (View)GetValue(FrontContentProperty);
            set => SetValue(FrontContentProperty, value);
        }

        /// <summary>
        /// Defaults to true, so an override command reaches the nav view unless this is turned off.
        /// </summary>
        public static readonly BindableProperty UseBackCommandOverrideProperty =
            BindableProperty.Create(nameof(UseBackCommandOverride),
                typeof(bool), typeof(PageModal), true, BindingMode.OneWay, propertyChanged: OnUseBackCommandOverrideChanged);
        private static void OnUseBackCommandOverrideChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Turning the flag on reapplies the stored command, and turning it off clears the nav
            // view's override; the stored BackCommandOverride itself is kept either way.
            if ((bool)newValue)
            {
                var view = (PageModal)bindable;
                if(view.NavView != null && view.BackCommandOverride != null)
                    view.NavView.BackCommandOverride = view.BackCommandOverride;
            }
            else
            {
                var view = (PageModal)bindable;
                if(view.NavView != null)
                    view.NavView.BackCommandOverride = null;
            }
        }
        public bool UseBackCommandOverride
        {
            get => (bool)GetValue(UseBackCommandOverrideProperty);
            set => SetValue(UseBackCommandOverrideProperty, value);
        }

        public static readonly BindableProperty BackCommandOverrideProperty =
            BindableProperty.Create(nameof(BackCommandOverride),
                typeof(Command), typeof(PageModal), null, BindingMode.OneWay, propertyChanged: OnBackCommandOverrideChanged);
        public Command BackCommandOverride
        {
            get => (Command)GetValue(BackCommandOverrideProperty);
            set => SetValue(BackCommandOverrideProperty, value);
        }


        /// <summary>
        /// Its value is copied to NavView only when it changes, so a change made before NavView is
        /// found does not reach it.
        /// </summary>
        public static readonly BindableProperty BackButtonIsCloseProperty =
            BindableProperty.Create(nameof(BackButtonIsClose),
                typeof(bool), typeof(CustomNavView), false, BindingMode.TwoWay, propertyChanged: BackButtonIsCloseChanged );

        public bool BackButtonIsClose
        {
            get => (bool)GetValue(BackButtonIsCloseProperty);
            set => SetValue(BackButtonIsCloseProperty, value);
        }
        private static void BackButtonIsCloseChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (PageModal)bindable;
            if (view.NavView != null && newValue != null)
            {
                view.NavView.BackButtonIsClose = (bool)newValue;
            }
        }

        /// <summary>
        /// The new command is forwarded only while UseBackCommandOverride is true; otherwise it is
        /// stored and applied later when the flag is switched back on.
        /// </summary>
        private static void OnBackCommandOverrideChanged(BindableObject bindable, object oldValue, object command)
        {
            var view = (PageModal)bindable;
            if (view.NavView != null && view.UseBackCommandOverride)
            {
                view.NavView.BackCommandOverride = (Command)command;
            }
        }

        /// <summary>
        /// When true, OnAppearing switches the Android window to resize for the soft keyboard.
        /// </summary>
        private bool _useAdjustResizeViewInputMode;

        private View _navButtons;

        public View NavButtons
        {
            get => _navButtons;
            // The buttons are stored and also pushed to NavView immediately if the template is
            // already loaded; a value set earlier is not re-sent when NavView is found.
            set
            {
                _navButtons = value;
                if (NavView != null)
                    NavView.AddNavButtons(_navButtons);
            }
        }

        /// <summary>
        /// Filled in by OnChildAdded from the template element named "NavView".
        /// </summary>
        public CustomNavView NavView { get; set; }

        private NoDataToDisplayAfterError _noDataToDisplayAfterErrorView;

        private SKCanvasView _sKCanvasViewBackground;

        private bool _showOfflineModeOnLaunch;

        /// <summary>
        /// Input-transparent itself but not for its children, so taps pass through empty areas of
        /// the grid while its child views still receive input.
        /// </summary>
        private Grid _frontContentGrid = new Grid()
        {
            InputTransparent = true,
            CascadeInputTransparent = false
        };

        /// <param name="showOfflineModeOnLaunch">true for test purpose when there is no internet connectivity</param>
        public PageModal(bool showOfflineModeOnLaunch = false, bool useAdjustResizeViewInputMode = false)
        {
            BackgroundColor = (Color)Application.Current.Resources["ColorBackgroundPage"];

            // NavView must already have been found through OnChildAdded by this point, or these
            // assignments throw.
            NavView.HasBackButton = true;
            NavView.IsModal = true;

            _showOfflineModeOnLaunch = showOfflineModeOnLaunch;
            FrontContent = _frontContentGrid;
            _useAdjustResizeViewInputMode = useAdjustResizeViewInputMode;
        }

        /// <summary>
        /// The status bar takes the nav bar's colour, or the secondary colour behind a white nav
        /// bar, as TabContentView.StatusBarColor does.
        /// </summary>
        public void UpddateStatusBarColor()
        {
            // A missing nav view counts as white, so the status bar then falls back to the
            // secondary colour resource.
            var navBarColor = NavView?.NavBarBackgroundColor ?? Color.White;
            DependencyService.Get<IStatusBarService>().SetColor(navBarColor == Color.White ? (Color)Application.Current.Resources["TormeliaSecondaryColor"] : navBarColor);
        }

        protected override void SetControlTemplate()
        {
            ControlTemplate = Application.Current.Resources["ModalTemplate"] as ControlTemplate;
        }

        protected override bool OnBackButtonPressed()
        {
            // Always returns true, so the platform never pops the page itself; when the base class
            // does not handle the press, the nav view's own back navigation runs instead.
            if (!base.OnBackButtonPressed())
            {
                NavView.GoBack();
            }
            return true;
        }

        protected override void OnChildAdded(Element child)
        {
            base.OnChildAdded(child);
            // Each lookup overwrites the earlier field, so the result depends on the last child
            // added; the paint handler is attached only when a canvas is found.
            _noDataToDisplayAfterErrorView = child.FindByName<NoDataToDisplayAfterError>("NoConnectionNoCacheView");
            NavView = child.FindByName<CustomNavView>("NavView");
            _sKCanvasViewBackground = child.FindByName<SKCanvasView>("SKCanvas");
            if (_sKCanvasViewBackground != null)
                _sKCanvasViewBackground.PaintSurface += SKCanvasViewBackground_Painting;
        }

        private void SKCanvasViewBackground_Painting(object sender, SKPaintSurfaceEventArgs e)
        {
            Tools.UI.UIHelper.PaintBackground(e.Surface.Canvas,e.Info.Height);
        }

        protected override void OnAppearing()
        {
            var viewModel = BindingContext as ViewModelExtended;

            if (viewModel != null)
            {
                // This holds for every access level below full Internet, including Unknown, None
                // and Local.
                if (Connectivity.NetworkAccess <= NetworkAccess.ConstrainedInternet)
                {
                    // The launch flag forces the offline state even when the view model has not
                    // flagged it, which lets the view be shown without real loss of connectivity.
                    if (viewModel.NoConnectionNoData || _showOfflineModeOnLaunch)
                    {
                        viewModel.NoConnectionNoData = true;
                        _noDataToDisplayAfterErrorView.IsVisible = viewModel.NoConnectionNoData;
                    }
                }

                // Subscribed on every appearance and removed in OnDisappearing, so each appearance
                // adds exactly one handler.
                viewModel.PropertyChanged += ViewModelPropertyChanged;

                if (NavView?.Content != null)
                    NavView.Content.BindingContext = viewModel;
            }


            // The current mode is saved before any change so OnDisappearing can restore it, even
            // when this page does not switch to resize.
            _initalInputMode = Application.Current.On<Xamarin.Forms.PlatformConfiguration.Android>().GetWindowSoftInputModeAdjust();
            if (_useAdjustResizeViewInputMode)
                Application.Current.On<Xamarin.Forms.PlatformConfiguration.Android>().UseWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Resize);

            // This runs whether or not the binding context is a ViewModelExtended; when it is not,
            // the front content receives null.
            if (FrontContent != null)
                FrontContent.BindingContext = viewModel;
            base.OnAppearing();
        }
        private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var viewModel = sender as ViewModelExtended;
            if (viewModel != null && e.PropertyName == nameof(viewModel.NoConnectionNoData))
            {
                // The property may change off the UI thread, so the visibility update is
                // marshalled to the main thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    _noDataToDisplayAfterErrorView.IsVisible = viewModel.NoConnectionNoData;
                });
            }
        }
        private Xamarin.Forms.PlatformConfiguration.AndroidSpecific.WindowSoftInputModeAdjust _initalInputMode;
        protected override void OnDisappearing()
        {
            var viewModel = BindingContext as ViewModelExtended;

            if (viewModel != null)
                viewModel.PropertyChanged -= ViewModelPropertyChanged;

            Application.Current.On<Xamarin.Forms.PlatformConfiguration.Android>().UseWindowSoftInputModeAdjust(_initalInputMode);

            base.OnDisappearing();
        }

        /// <summary>
        /// Unhooks the paint handler and disposes the view model when it is a ViewModelExtended.
        /// </summary>
        public override void Dispose()
        {
            if (_sKCanvasViewBackground != null)
                _sKCanvasViewBackground.PaintSurface -= SKCanvasViewBackground_Painting;
            if (BindingContext is ViewModelExtended)
                ((ViewModelExtended)BindingContext).Dispose();
        }
    }
}
