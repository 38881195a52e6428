/*
 * Builds a store page entirely in code, binding most labels, buttons, the map and item lists by
 * property path to a view model that arrives as the page's binding context. Each section sits in
 * one stack inside a pull-to-refresh scroll view. Tappable list rows send the tapped item to a
 * command on the page's context.
 */
using Bill.Models.Magasin;
using Bill.UI.Magasin;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Bill.Controls.Navigation;
using Bill.Models.Partenaire;
using Xamarin.Essentials;
using FFImageLoading;
using Bill.Data;
using Bill.Controls.Map;


#pragma warning disable RECS0108 // Warns about static fields in generic types
#pragma warning disable RECS0001
namespace Bill.UI.Magasin
{
    public partial class MagasinView : TabContentView
    {
        private TabContentView MagasinViewInstance;

        public MagasinView()
        {
            InitializeComponent();





        }

        private void InitializeComponent()
        {
            MagasinViewInstance = this;

            var magasinNameLabel = new Label();
            magasinNameLabel.SetBinding(Label.TextProperty, nameof(MagasinViewModel.MagasinName));

            var magasinHoraireLabel = new Label();
            magasinHoraireLabel.SetBinding(Label.TextProperty, nameof(MagasinViewModel.MagasinHoraire));

            var changeMagasinButton = new Button { Text = TextResources.Magasin_Changer_Titre };
            changeMagasinButton.SetBinding(IsVisibleProperty, nameof(MagasinViewModel.IsNotMc18AndHasNetwork));
            changeMagasinButton.SetBinding(Button.CommandProperty, nameof(MagasinViewModel.ChangeMagasinCommand));

            var map = new CustomMap();
            map.SetBinding(CustomMap.IsLoadedProperty, nameof(MagasinViewModel.IsLoaded));
            map.SetBinding(CustomMap.CameraPositionProperty, nameof(MagasinViewModel.CameraPosition));
            map.SetBinding(CustomMap.PinsProperty, nameof(MagasinViewModel.Pins));

            var addressLabel = new Label();
            addressLabel.SetBinding(Label.TextProperty, "Magasin.AddressToDisplay");
            var addressTap = new TapGestureRecognizer();
            addressTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(MagasinViewModel.MapPopupCommand));
            addressLabel.GestureRecognizers.Add(addressTap);

            var callButton = new Button { Text = TextResources.Magasin_Concept_Appeler };
            callButton.SetBinding(IsVisibleProperty, nameof(MagasinViewModel.HasPhoneNumber));
            callButton.SetBinding(Button.CommandProperty, nameof(MagasinViewModel.CallMagasinCommand));

            var roadMapButton = new Button { Text = TextResources.Magasin_Concept_Itineraire };
            roadMapButton.SetBinding(Button.CommandProperty, nameof(MagasinViewModel.RoadMapCommand));

            var planButton = new Button { Text = TextResources.Plan_MonPlan_TitreVue };
            planButton.SetBinding(IsVisibleProperty, nameof(MagasinViewModel.HasMapMagActivated));
            planButton.SetBinding(Button.CommandProperty, nameof(MagasinViewModel.LoadPlanMagasinCommand));

            var actionsLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { callButton, roadMapButton, planButton }
            };
            actionsLayout.SetBinding(IsVisibleProperty, NotMc18());

            var planSeparator = new BoxView { HeightRequest = 1 };
            planSeparator.SetBinding(IsVisibleProperty, nameof(MagasinViewModel.HasMapMagActivated));

            var planImage = new Image();
            planImage.SetBinding(IsVisibleProperty, nameof(MagasinViewModel.HasMapMagActivated));

            var planLabel = new Label { Text = TextResources.Plan_Liste_TitreVue };
            planLabel.SetBinding(IsVisibleProperty, nameof(MagasinViewModel.HasMapMagActivated));

            var planTap = new TapGestureRecognizer();
            planTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(MagasinViewModel.LoadPlanMagasinCommand));

            var planSection = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { planImage, planLabel }
            };
            planSection.SetBinding(IsVisibleProperty, NotMc18());
            planSection.GestureRecognizers.Add(planTap);

            var planBottomSeparator = new BoxView { HeightRequest = 1 };
            planBottomSeparator.SetBinding(IsVisibleProperty, nameof(MagasinViewModel.HasMapMagActivated));

            var ouvertureSeparator = new BoxView { HeightRequest = 1 };
            ouvertureSeparator.SetBinding(IsVisibleProperty, "Magasin.HasOuvertureExceptionnel");
            var ouvertureSection = new StackLayout { Children = { new Label { Text = TextResources.Magasin_MonMagasin_OuverturesExceptionnelles } } };
            ouvertureSection.SetBinding(IsVisibleProperty, "Magasin.HasOuvertureExceptionnel");
            var ouvertureList = new StackLayout();
            ouvertureList.SetBinding(IsVisibleProperty, "Magasin.HasOuvertureExceptionnel");
            ouvertureList.SetBinding(BindableLayout.ItemsSourceProperty, "Magasin.OuvertureExceptionnels");
            BindableLayout.SetItemTemplate(ouvertureList, RowTemplate(nameof(Horaire.HoraireExceptionelDisplay)));
            ouvertureSection.Children.Add(ouvertureList);

            var fermetureSeparator = new BoxView { HeightRequest = 1 };
            fermetureSeparator.SetBinding(IsVisibleProperty, "Magasin.HasFermetureExceptionnels");
            var fermetureSection = new StackLayout { Children = { new Label { Text = TextResources.Magasin_MonMagasin_FermeturesExceptionnelles } } };
            fermetureSection.SetBinding(IsVisibleProperty, "Magasin.HasFermetureExceptionnels");
            var fermetureList = new StackLayout();
            fermetureList.SetBinding(IsVisibleProperty, "Magasin.HasFermetureExceptionnels");
            fermetureList.SetBinding(BindableLayout.ItemsSourceProperty, "Magasin.FermetureExceptionnels");
            BindableLayout.SetItemTemplate(fermetureList, RowTemplate(nameof(Horaire.HoraireExceptionelDisplay)));
            fermetureSection.Children.Add(fermetureList);

            var horairesList = new HorairesView();
            horairesList.SetBinding(HorairesView.HorairesProperty, "Magasin.Horaires");

            var carburantList = new StackLayout();
            carburantList.SetBinding(IsVisibleProperty, nameof(MagasinViewModel.HasCarburant));
            carburantList.SetBinding(BindableLayout.ItemsSourceProperty, "InfoCarburants.Carburants");
            BindableLayout.SetItemTemplate(carburantList, new DataTemplate(() =>
            {
                var carburant = new Label();
                carburant.SetBinding(Label.TextProperty, new MultiBinding { StringFormat = "{0} : {1}", Bindings = { new Binding(nameof(Carburant.Titre)), new Binding(nameof(Carburant.Prix)) } });
                return carburant;
            }));

            var carburantInfosLabel = new Label();
            carburantInfosLabel.SetBinding(IsVisibleProperty, nameof(MagasinViewModel.HasCarburant));
            carburantInfosLabel.SetBinding(Label.TextProperty, "InfoCarburants.Infos");

            var conceptList = new StackLayout();
            conceptList.SetBinding(IsVisibleProperty, nameof(MagasinViewModel.HasConcepts));
            conceptList.SetBinding(BindableLayout.ItemsSourceProperty, "Magasin.Concepts");
            BindableLayout.SetItemTemplate(conceptList, RowTemplate(nameof(Concept.DisplayedName), nameof(MagasinViewModel.GoToConceptCommand)));

            var applicationList = new StackLayout();
            applicationList.SetBinding(IsVisibleProperty, nameof(MagasinViewModel.HasApplications));
            applicationList.SetBinding(BindableLayout.ItemsSourceProperty, "Magasin.Applications");
            BindableLayout.SetItemTemplate(applicationList, RowTemplate(nameof(Partenaire.Name), nameof(MagasinViewModel.GoToApplicationCommand)));

            var sitesButton = new Button { Text = TextResources.Liens_General_TitreVue };
            sitesButton.SetBinding(IsVisibleProperty, NotMc18());
            sitesButton.SetBinding(Button.CommandProperty, nameof(MagasinViewModel.GoToSitesCommand));

            var socialNetworkList = new StackLayout { Orientation = StackOrientation.Horizontal };
            socialNetworkList.SetBinding(IsVisibleProperty, nameof(MagasinViewModel.HasReseauxSociaux));
            socialNetworkList.SetBinding(BindableLayout.ItemsSourceProperty, nameof(MagasinViewModel.ListKnowedSocialNetwork));
            BindableLayout.SetItemTemplate(socialNetworkList, RowTemplate(nameof(SocialNetwork.Description), nameof(MagasinViewModel.ReseauxSocialCommand)));

            var mainLayout = new StackLayout
            {
                Children =
                {
                    magasinNameLabel,
                    magasinHoraireLabel,
                    changeMagasinButton,
                    map,
                    addressLabel,
                    actionsLayout,
                    planSeparator,
                    planSection,
                    planBottomSeparator,
                    ouvertureSeparator,
                    ouvertureSection,
                    fermetureSeparator,
                    fermetureSection,
                    horairesList,
                    carburantList,
                    carburantInfosLabel,
                    conceptList,
                    applicationList,
                    sitesButton,
                    socialNetworkList
                }
            };

            var refreshView = new RefreshView
            {
                Content = new ScrollView { Content = mainLayout }
            };
            refreshView.SetBinding(RefreshView.IsRefreshingProperty, nameof(MagasinViewModel.IsRefreshing));
            refreshView.SetBinding(RefreshView.CommandProperty, nameof(MagasinViewModel.RefreshCommand));

            Content = refreshView;
        }

        /// <summary>
        /// Hides a control when IsMc18 is true, because the converter flips the value bound to
        /// IsVisible.
        /// </summary>
        private static Binding NotMc18() => new Binding(nameof(MagasinViewModel.IsMc18), converter: (IValueConverter)Application.Current.Resources["BoolToReversedBoolConverter"]);

        /// <summary>A row showing the item's text; a tap runs the page's command with the item.</summary>
        private DataTemplate RowTemplate(string textPath, string commandName = null) => new DataTemplate(() =>
        {
            var row = new Label();
            row.SetBinding(Label.TextProperty, textPath);
            // Rows built without a command name only display text.
            if (commandName != null)
            {
                var tap = new TapGestureRecognizer();
                // A row's binding context is its item, so the command is read from the page's own
                // context instead.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext." + commandName, source: this));
                // Passes the tapped item itself as the command parameter.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                row.GestureRecognizers.Add(tap);
            }
            return row;
        });
    }
}
#pragma warning restore RECS0001
#pragma warning restore RECS0108 // Warns about static fields in generic types
