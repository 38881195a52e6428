using System;
using Bill.Services;
using Xamarin.Forms;

namespace Bill.Controls.Navigation
{
    /// <summary>
    /// Base of the app's pages: its control template (the nav bar above the content) is applied
    /// as it is built, its view model hears when it appears and disappears, and disposing the
    /// page disposes the view model.
    /// </summary>
    public class PageExtended : ContentPage, IDisposable
    {
        public static readonly BindableProperty IsNavBarHiddenProperty = BindableProperty.Create(nameof(IsNavBarHidden), typeof(bool), typeof(PageExtended), false,
            propertyChanged: (bindable, oldValue, newValue) => ((PageExtended)bindable).UpdateNavBarVisibility());

        public bool IsNavBarHidden
        {
            get => (bool)GetValue(IsNavBarHiddenProperty);
            set => SetValue(IsNavBarHiddenProperty, value);
        }

        public static readonly BindableProperty SubTitleProperty = BindableProperty.Create(nameof(SubTitle), typeof(string), typeof(PageExtended), string.Empty,
            propertyChanged: (bindable, oldValue, newValue) => ((PageExtended)bindable).UpdateNavBar());
        public static readonly BindableProperty NavBarBackgroundColorProperty = BindableProperty.Create(nameof(NavBarBackgroundColor), typeof(Color), typeof(PageExtended), Color.White,
            propertyChanged: (bindable, oldValue, newValue) => ((PageExtended)bindable).UpdateNavBar());

        /// <summary>The nav bar's subtitle and colour (as a tab screen's); the page's Title goes there too.</summary>
        public string SubTitle
        {
            get => (string)GetValue(SubTitleProperty);
            set => SetValue(SubTitleProperty, value);
        }

        public Color NavBarBackgroundColor
        {
            get => (Color)GetValue(NavBarBackgroundColorProperty);
            set => SetValue(NavBarBackgroundColorProperty, value);
        }

        public PageExtended()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            SetControlTemplate();
        }

        protected virtual void SetControlTemplate()
        {
            ControlTemplate = Application.Current.Resources["PageExtendedTemplate"] as ControlTemplate;
        }

        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            UpdateNavBarVisibility();
            UpdateNavBar();
        }

        void UpdateNavBar()
        {
            if (GetTemplateChild("NavView") is CustomNavView navView)
            {
                navView.Title = Title;
                navView.SubTitle = SubTitle;
                navView.NavBarBackgroundColor = NavBarBackgroundColor;
            }
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == TitleProperty.PropertyName)
                UpdateNavBar();
        }

        void UpdateNavBarVisibility()
        {
            if (GetTemplateChild("NavView") is View navView)
                navView.IsVisible = !IsNavBarHidden;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            (BindingContext as ViewModelExtended)?.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            (BindingContext as ViewModelExtended)?.OnDisappearing();
        }

        /// <summary>
        /// Back belongs to the app (a PageModal closes through NavigationService, which keeps track
        /// of its modals): Page's own handling would pop a modal behind its back. A shown popin is
        /// closed first, and the press is consumed.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            var navigationService = DependencyService.Get<NavigationService>();
            if (!navigationService.IsPopinDisplayed)
                return false;
            navigationService.CurrentPopIn.Close();
            return true;
        }

        public virtual void Dispose()
        {
            (BindingContext as ViewModelExtended)?.Dispose();
        }
    }
}
