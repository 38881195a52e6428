/*
 * Builds the "plus" menu as a fixed, ordered list of CTALarge rows. Each row binds its command,
 * and optionally its visibility, by property name only. These bindings resolve against the
 * BindingContext the rows inherit, which the names expect to be a MoreViewModel.
 */
using Bill.Controls.Buttons;
using Bill.Controls.Navigation;
using Bill.Data;
using Xamarin.Forms;

namespace Bill.UI.More
{
    /// <summary>
    /// Root of the "plus" tab, built in code like SettingsView: one row per entry of
    /// MoreViewModel, shown according to its flags.
    /// </summary>
    public class MoreView : TabContentView
    {
        public MoreView()
        {
            Title = TextResources.TabBar_General_Plus;

            var menu = new StackLayout { Spacing = 1, Padding = new Thickness(0, 10) };
            // A row given a flag name is hidden while that flag is false. Rows without one keep
            // the default visibility.
            menu.Children.Add(CreateRow(TextResources.Compte_EnregistrementCarte_TitreVue, nameof(MoreViewModel.DisplayFidelityCardCommand), nameof(MoreViewModel.HasFidelityCard)));
            menu.Children.Add(CreateRow(TextResources.Compte_MonCompte_TitreVue, nameof(MoreViewModel.GoToMyAccountCommand)));
            menu.Children.Add(CreateRow(TextResources.Scan_SuperScan_TitreVue, nameof(MoreViewModel.GoToInfoProduitCommand), nameof(MoreViewModel.CanAccessScan)));
            menu.Children.Add(CreateRow(TextResources.Jeux_Accueil_TitreVue, nameof(MoreViewModel.GoToGamesCommand), nameof(MoreViewModel.CanAccessGames)));
            menu.Children.Add(CreateRow(TextResources.Culturel_Culturel_TitreVue, nameof(MoreViewModel.GoToBilleterieCommand), nameof(MoreViewModel.CanAccessBilleterie)));
            menu.Children.Add(CreateRow(TextResources.Reglages_General_TitreVue, nameof(MoreViewModel.GoToSettingsCommand)));

            Content = new ScrollView
            {
                BackgroundColor = (Color)Application.Current.Resources["TormeliaBackgroundColor"],
                Content = menu
            };
        }

        /// <summary>A white row with its title and a chevron; tapping it runs the command.</summary>
        private static View CreateRow(string title, string commandName, string visibilityName = null)
        {
            // The title is set once as a fixed value, while the command and visibility stay live
            // bindings.
            var row = new CTALarge();
            row.SetValue(CTALarge.TextProperty, title);
            // A name with no matching property on the inherited context leaves the row without a
            // command, so tapping it does nothing.
            row.SetBinding(CTALarge.CommandProperty, commandName);
            if (visibilityName != null)
                row.SetBinding(IsVisibleProperty, visibilityName);
            return row;
        }
    }
}
