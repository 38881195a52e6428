/*
 * Slides a validation panel into view when the view model reports a preferences change, widening
 * the preferences panel's bottom margin to make room; the panel waits below its own height until
 * then.
 */
using Bill.Controls.Navigation;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.PCE
{
    /// <summary>
    /// Vue de la page de mes préférences
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MesPreferencesView : TabContentView
    {
        private MesPreferencesViewModel ViewModel => (MesPreferencesViewModel)this.BindingContext;

        /// <summary>
        /// Constructeur
        /// </summary>
        public MesPreferencesView()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // A null or differently typed binding context makes this line throw.
            ViewModel.PreferencesChanged += ViewModel_PreferencesChanged;
        }

        private void ViewModel_PreferencesChanged(object sender, System.EventArgs e)
        {
            ValidationLayout.Opacity = 1;
            Animation a = new Animation();
            // Both child animations span the whole 0 to 1 range, so they run together: with a
            // height of 120, the panel's offset goes from 120 to 0 while the margin goes from 0 to
            // 120.
            a.Add(0, 1, new Animation(tranlation => ValidationLayout.TranslationY = tranlation, ValidationLayout.TranslationY, 0));
            a.Add(0, 1, new Animation(margin => PreferenceLayout.Margin = new Thickness(0, 0, 0, margin), 0, ValidationLayout.Height));
            a.Commit(this, "PreferenceAnimation", 16, 500, Easing.CubicInOut);
        }

        private void Grid_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Grid.HeightProperty.PropertyName)
            {
                // Tracking height changes keeps the panel just out of view, even after layout
                // resizes it.
                ValidationLayout.TranslationY = ValidationLayout.Height;
            }
        }
    }
}
