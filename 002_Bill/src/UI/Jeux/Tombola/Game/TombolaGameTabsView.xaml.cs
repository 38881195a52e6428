/*
 * Code-behind for the tombola tab view: it listens to its view model's GoToPlayEvent and moves the
 * tab control when the event fires.
 */
using System;
using Bill.Controls.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Jeux.Tombola.Game
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TombolaGameTabsView
    {
        public TombolaGameTabsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// BindingContext must be a TombolaGameTabsViewModel or the cast throws, and each change
        /// adds one more handler.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            ((TombolaGameTabsViewModel)BindingContext).GoToPlayEvent+= ViewModel_GoToPlayEvent;
        }

        private void ViewModel_GoToPlayEvent(object sender, EventArgs e)
        {
            // Selects the tab at index 1.
            TabControl.ChangeIndex(1);
        }
    }
}
