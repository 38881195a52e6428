/*
 * Code-behind for an account tab whose view gets its own name scope and fades a scroll view in
 * whenever that view becomes visible.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Bill.Effects;
using Xamarin.Essentials;
using System.ComponentModel;
using Bill.Controls.Navigation;

namespace Bill.UI.Compte
{
    public partial class MonCompteView : TabContentView
    {
        /// <summary>
        /// The view itself, registered under its name so the tiles built in code find it with
        /// FindByName.
        /// </summary>
        private MonCompteView Me;

        public MonCompteView() : base()
        {
            InitializeComponent();
            // Setting a fresh scope after InitializeComponent means the registration below goes
            // into this new scope, which FindByName on this view then searches.
            Xamarin.Forms.Internals.NameScope.SetNameScope(this, new Xamarin.Forms.Internals.NameScope());
            Xamarin.Forms.Internals.NameScope.GetNameScope(this).RegisterName(nameof(Me), Me);
        }


        public void Handle_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The cast throws if the handler is attached to anything but a ScrollView.
            ScrollView view = (ScrollView)sender;
            // Only a change of IsVisible to true starts the fade; hiding and other property
            // changes are ignored.
            if (e.PropertyName == "IsVisible" && view.IsVisible)
            {
                // Opacity animates from its current value up to 1 over 250 milliseconds.
                view.FadeTo(1, 250);
            }
        }
    }
}
