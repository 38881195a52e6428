/*
 * Defines the one-line home tiles. An abstract base builds a white three-column grid with the
 * title in the middle column and a chevron on the right. It binds a tap gesture to a command
 * looked up by name on the tile's binding context. Each subclass only passes a text resource and a
 * HomeViewModel command name, so adding a tile takes one constructor line. The advice and recipes
 * tiles both open the market through the same command.
 */
using Bill.Controls.Containers;
using Bill.Data;
using Xamarin.Forms;

namespace Bill.UI.Home
{
    /// <summary>
    /// A one-line home tile drawn like Home_FastPass: the tile's title and a chevron; a tap runs
    /// the HomeViewModel command named by the tile.
    /// </summary>
    public abstract class HomeLinkTile : ShadowContentView
    {
        protected HomeLinkTile(string title, string commandName)
        {
            // Height comes from HomeView's shared constant, so these tiles line up with the other
            // normal-size home blocks.
            HeightRequest = HomeView.NormalBlockSize;
            Padding = 0;

            var tap = new TapGestureRecognizer();
            // The command name is used as the binding path, so the command is resolved on the
            // binding context; if the context has no such property, the tap's Command stays unset
            // and tapping does nothing.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandName);

            // Widths 1*, 2* and Auto: the first column stays empty, the title is right-aligned in
            // the wider middle column, and the chevron takes its natural size.
            var grid = new Grid
            {
                RowSpacing = 0,
                BackgroundColor = Color.White,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            // The recognizer is on the grid, so a tap anywhere on the tile runs the command, not
            // only a tap on the label.
            grid.GestureRecognizers.Add(tap);
            grid.Children.Add(new Label
            {
                Style = (Style)Application.Current.Resources["lblHomeTitle"],
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                Text = title
            }, 1, 0);
            grid.Children.Add(new Image { Source = "chevron_cta" }, 2, 0);
            Content = grid;
        }
    }

    public class Home_Rayons : HomeLinkTile
    {
        public Home_Rayons() : base(TextResources.Promotion_Univers_TitreVue, nameof(HomeViewModel.ShowAllUniversCommand)) { }
    }

    public class Home_FileAttente : HomeLinkTile
    {
        public Home_FileAttente() : base(TextResources.File_Ecran_SectionFiles, nameof(HomeViewModel.ShowFileAttenteCommand)) { }
    }

    public class Home_Jeux : HomeLinkTile
    {
        public Home_Jeux() : base(TextResources.Jeux_Accueil_TitreVue, nameof(HomeViewModel.GoToGamesCommand)) { }
    }

    public class Home_MaSelection : HomeLinkTile
    {
        public Home_MaSelection() : base(TextResources.Selection_General_TitreVue, nameof(HomeViewModel.ShowMaSelectionCommand)) { }
    }

    /// <summary>Shown in the market's place when it has advice but no product.</summary>
    public class Home_NosConseils : HomeLinkTile
    {
        public Home_NosConseils() : base(TextResources.Marche_Onglet_Conseil, nameof(HomeViewModel.ShowMarketCommand)) { }
    }

    /// <summary>Shown in the market's place when it has recipes but no product.</summary>
    public class Home_MesRecettes : HomeLinkTile
    {
        public Home_MesRecettes() : base(TextResources.Marche_Onglet_Recettes, nameof(HomeViewModel.ShowMarketCommand)) { }
    }
}
