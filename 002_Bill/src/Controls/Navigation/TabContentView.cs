/*
 * Shows a tab's content inside the app-wide "TabContentViewWithNavbar" control template. When the
 * template's children are added, it finds the nav bar, the no-data view and the background canvas
 * by name, and forwards its bindable nav-bar properties to that nav bar. OnAppearing and
 * OnDisappearing attach and detach the bound ViewModelExtended, so its NoConnectionNoData flag
 * toggles the no-data view while the tab is shown. Dispose unhooks the canvas painter and disposes
 * that view model.
 */
using System;
using System.ComponentModel;
using Bill.Services.Abstract;
using Bill.Tools.Framework;
using Bill.Tools.UI;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace Bill.Controls.Navigation
{
    /// <summary>
    /// Callers are expected to call OnAppearing and OnDisappearing in pairs, because the view-model
    /// subscription made in one is only removed in the other.
    /// </summary>
    public class TabContentView : ContentView, IDisposable
    {
        /// <summary>
        /// Stays null until OnChildAdded finds a template child named "NavView"; until then the
        /// property-changed callbacks below skip forwarding.
        /// </summary>
        public CustomNavView NavView;

        private bool _navBarVisible = true;
        /// <summary>
        /// Keeps the icon even while NavView is null; the setter passes it on only when a nav view
        /// exists at that moment.
        /// </summary>
        private string _navBarIcon = string.Empty;
        private View _navButtons;
        private NoDataToDisplayAfterError _noDataToDisplayAfterErrorView;
        private SKCanvasView _sKCanvasViewBackground;

        /// <summary>
        /// These are public delegate fields rather than events; each is raised as the last step of
        /// OnAppearing or OnDisappearing.
        /// </summary>
        public EventHandler Appearing;
        public EventHandler Disappearing;

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public string SubTitle
        {
            get => (string) GetValue(SubTitleProperty);
            set => SetValue(SubTitleProperty, value);
        }
        public Command TapOnNavbarCommand
        {
            get => (Command)GetValue(TapOnNavbarCommandProperty);
            set => SetValue(TapOnNavbarCommandProperty, value);
        }
        public Color NavBarBackgroundColor
        {
            get => (Color)GetValue(NavBarBackgroundColorProperty);
            set => SetValue(NavBarBackgroundColorProperty, value);
        }

        public bool IsNavBarShadowEnabled
        {
            get => (bool)GetValue(IsNavBarShadowEnabledProperty);
            set => SetValue(IsNavBarShadowEnabledProperty, value);
        }

        /// <summary>
        /// A white nav bar gives the status bar the TormeliaSecondaryColor resource; any other nav
        /// bar colour, such as red, is used for the status bar as it is.
        /// </summary>
        public Color StatusBarColor => NavBarBackgroundColor == Color.White ? (Color)Application.Current.Resources["TormeliaSecondaryColor"] : NavBarBackgroundColor;

        public bool NavBarVisible
        {
            get => _navBarVisible;
            set
            {
                _navBarVisible = value;
                NavView.IsVisible = NavBarVisible;
            }
        }

        public string NavBarIcon
        {
            get => _navBarIcon;
            set
            {
                _navBarIcon = value;

                if (NavView != null)
                {
                    NavView.NavBarIcon = _navBarIcon;
                }
            }
        }

        public View NavButtons
        {
            get => _navButtons;
            set
            {
                _navButtons = value;
                // The null-conditional drops the call when NavView is not yet found, but the value
                // is still kept in _navButtons.
                NavView?.AddNavButtons(_navButtons);
            }
        }

        public bool HasBackButton
        {
            get => (bool)GetValue(HasBackButtonProperty);
            set => SetValue(HasBackButtonProperty, value);
        }

        public TabContentView()
        {
            BackgroundColor = (Color) Application.Current.Resources["ColorBackgroundPage"];
            // The `as` cast gives a null template if the resource is not a ControlTemplate, and
            // then none of the named children below are found.
            ControlTemplate = Application.Current.Resources["TabContentViewWithNavbar"] as ControlTemplate;

        }

        protected override void OnChildAdded(Element child)

        {
            try
            {
                base.OnChildAdded(child);

                // Each added child is searched again, so these fields are overwritten with
                // whatever that child's lookup returns. Any exception from the lookup is
                // swallowed, so a failed lookup leaves the view without those parts instead of
                // crashing.
                _noDataToDisplayAfterErrorView =
                    child.FindByName<NoDataToDisplayAfterError>("NoConnectionNoCacheView");
                NavView = child.FindByName<CustomNavView>("NavView");
                _sKCanvasViewBackground = child.FindByName<SKCanvasView>("SKCanvas");

                if (_sKCanvasViewBackground != null)
                {
                    // Subscribed here and removed in Dispose. The handler draws the shared app
                    // background at the canvas height reported by the paint event.
                    _sKCanvasViewBackground.PaintSurface += SKCanvasViewBackground_Painting;
                }
            }
            catch (Exception)
            {
            }
        }

        private void SKCanvasViewBackground_Painting(object sender, SKPaintSurfaceEventArgs e)
        {
            UIHelper.PaintBackground(e.Surface.Canvas, e.Info.Height);
        }

        public virtual void OnAppearing()
        {
            // The status bar is refreshed on every appearance, because another tab may have set a
            // different colour meanwhile.
            UpdateStatusBar();

            if (BindingContext is ViewModelExtended viewModelAssociated)
            {
                // Subscribes before calling the view model's OnAppearing, so a NoConnectionNoData
                // change raised during that call is already seen.
                viewModelAssociated.PropertyChanged += ViewModelPropertyChanged;
                viewModelAssociated.OnAppearing();

                if (NavView?.Content != null)
                {
                    // The nav bar's content gets the same view model, so nav buttons can bind to
                    // it.
                    NavView.Content.BindingContext = viewModelAssociated;
                }
            }

            Appearing?.Invoke(this, EventArgs.Empty);
        }

        public void UpdateStatusBar()
        {
            // Resolves the platform service on every call and hands it the derived colour. With
            // the default White nav bar, that colour is the TormeliaSecondaryColor resource.
            DependencyService.Get<IStatusBarService>().SetColor(StatusBarColor);
        }

        private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is ViewModelExtended viewModelAssociatedToPage)
            {
                // Only this property name is handled; every other change is ignored. The
                // visibility update is sent to the UI thread, since the view model may raise the
                // change from another thread.
                if (e.PropertyName == "NoConnectionNoData")
                {
                    ThreadHelper.InvokeOnUIThread(
                        () => _noDataToDisplayAfterErrorView.IsVisible =
                            viewModelAssociatedToPage.NoConnectionNoData, false);
                }
            }
        }

        public virtual void OnDisappearing(bool mustPersist = false)
        {
            if (BindingContext is ViewModelExtended viewModelAssociated)
            {
                // Matches the subscription in OnAppearing, so a hidden tab stops reacting to its
                // view model. The view model is always told false, whatever mustPersist holds.
                viewModelAssociated.PropertyChanged -= ViewModelPropertyChanged;
                viewModelAssociated.OnDisappearing(false);
            }

            Disappearing?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            if (_sKCanvasViewBackground != null)
            {
                _sKCanvasViewBackground.PaintSurface -= SKCanvasViewBackground_Painting;
            }

            // The view owns its bound view model here: disposing the view also disposes that
            // ViewModelExtended.
            if (BindingContext is ViewModelExtended)
            {
                ((ViewModelExtended)BindingContext).Dispose();
            }
        }

        static void TitleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            TabContentView navBar = (TabContentView)bindable;

            // A null new value is not forwarded. For example, setting Title to "Bills" sets
            // NavView.Title to "Bills", but setting it back to null leaves "Bills" showing.
            if (navBar.NavView != null && newValue != null)
            {
                navBar.NavView.Title = newValue.ToString();
            }
        }

        static void SubTitleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            TabContentView navBar = (TabContentView)bindable;

            if (navBar.NavView != null && newValue != null)
            {
                navBar.NavView.SubTitle = newValue.ToString();
            }
        }

        static void TapOnNavbarCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            TabContentView tabContentView = (TabContentView)bindable;

            if (tabContentView.NavView != null && newValue != null)
            {
                // Only a Command instance is passed on, so a null value leaves the nav bar's
                // previous command in place.
                if (newValue is Command tapOnTitleCommand)
                {
                    tabContentView.NavView.TapOnNavbarCommand = tapOnTitleCommand;
                }
            }
        }

        static void HasBackButtonChanged(BindableObject bindable, object oldValue, object newValue)
        {
            TabContentView navBar = (TabContentView)bindable;

            if (navBar.NavView != null)
            {
                navBar.NavView.HasBackButton = (bool)newValue;
            }
        }

        static void NavBarColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            TabContentView tabContentView = (TabContentView)bindable;

            if (tabContentView.NavView != null)
            {
                tabContentView.NavView.NavBarBackgroundColor = (Color)newValue;
            }
        }

        static void IsNavBarShadowEnabledChanged(BindableObject bindable, object oldValue, object newValue)
        {
            TabContentView tabContentView = (TabContentView)bindable;

            if (tabContentView.NavView != null)
            {
                // Reads the property instead of newValue; inside this callback the property
                // already holds the new value, so both give the same result.
                tabContentView.NavView.IsNavBarShadowEnabled = tabContentView.IsNavBarShadowEnabled;
            }
        }

        /// <summary>
        /// The default is an empty string, and the changed callback runs only when the value
        /// differs from the current one. A page that never sets Title therefore never pushes a
        /// title to the nav bar.
        /// </summary>
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(
            "Title",
            typeof(string),
            typeof(TabContentView),
            "",
            BindingMode.OneWay,
            null,
            TitleChanged,
            null,
            null,
            null
        );

        public static readonly BindableProperty SubTitleProperty = BindableProperty
            .Create("SubTitle",
                typeof(string),
                typeof(TabContentView),
                "",
                BindingMode.OneWay,
                null,
                SubTitleChanged,
                null,
                null,
                null
            );

        public static readonly BindableProperty TapOnNavbarCommandProperty = BindableProperty
            .Create("TapOnNavbarCommand",
                typeof(Command),
                typeof(TabContentView),
                null,
                BindingMode.OneWay,
                null,
                TapOnNavbarCommandChanged
            );

        /// <summary>
        /// The White default is the case StatusBarColor maps to the TormeliaSecondaryColor
        /// resource.
        /// </summary>
        public static readonly BindableProperty NavBarBackgroundColorProperty = BindableProperty
            .Create("NavBarBackgroundColor",
                typeof(Color),
                typeof(TabContentView),
                Color.White,
                BindingMode.OneWay,
                null,
                NavBarColorChanged
            );

        public static readonly BindableProperty IsNavBarShadowEnabledProperty = BindableProperty
            .Create("IsNavBarShadowEnabled",
                typeof(bool),
                typeof(TabContentView),
                true,
                BindingMode.OneWay,
                null,
                IsNavBarShadowEnabledChanged
            );

        /// <summary>
        /// Defaults to false and binds two-way by default. Its callback casts newValue straight to
        /// bool.
        /// </summary>
        public static readonly BindableProperty HasBackButtonProperty = BindableProperty
            .Create("HasBackButton",
                typeof(bool),
                typeof(CustomNavView),
                false,
                BindingMode.TwoWay,
                null,
                HasBackButtonChanged
            );
    }
}
