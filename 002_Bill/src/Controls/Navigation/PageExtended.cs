using System;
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
        /// of its modals): Page's own handling would pop a modal behind its back.
        /// </summary>
        protected override bool OnBackButtonPressed() => false;

        public virtual void Dispose()
        {
            (BindingContext as ViewModelExtended)?.Dispose();
        }
    }
}
