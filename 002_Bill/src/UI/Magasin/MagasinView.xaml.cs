using Bill.Models.Magasin;
using Bill.UI.Magasin;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Bill.Controls.Navigation;
using Bill.Models.Partenaire;
using Xamarin.Essentials;
using FFImageLoading;
using Bill.Controls.Map;


#pragma warning disable RECS0108 // Warns about static fields in generic types
#pragma warning disable RECS0001
namespace Bill.UI.Magasin
{
    public partial class MagasinView : TabContentView
    {
        /// <summary>
        /// Set to this view during layout construction and read nowhere else in this class.
        /// </summary>
        private TabContentView MagasinViewInstance;

        public MagasinView()
        {
            InitializeComponent();





        }

        /// <summary>
        /// Builds the whole tab in code; every binding path assumes a MagasinViewModel as
        /// BindingContext, so renaming its properties breaks these bindings silently.
        /// </summary>
        private void InitializeComponent()
        {
            MagasinViewInstance = this;

            var magasinNameLabel = new Label();
            magasinNameLabel.SetBinding(Label.TextProperty, nameof(MagasinViewModel.MagasinName));

            var magasinHoraireLabel = new Label();
            magasinHoraireLabel.SetBinding(Label.TextProperty, nameof(MagasinViewModel.MagasinHoraire));

            var changeMagasinButton = new Button();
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

            var callButton = new Button();
            callButton.SetBinding(IsVisibleProperty, nameof(MagasinViewModel.HasPhoneNumber));
            callButton.SetBinding(Button.CommandProperty, nameof(MagasinViewModel.CallMagasinCommand));

            var roadMapButton = new Button();
            roadMapButton.SetBinding(Button.CommandProperty, nameof(MagasinViewModel.RoadMapCommand));

            var planButton = new Button();
            planButton.SetBinding(IsVisibleProperty, nameof(MagasinViewModel.HasMapMagActivated));
            planButton.SetBinding(Button.CommandProperty, nameof(MagasinViewModel.LoadPlanMagasinCommand));

            var actionsLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { callButton, roadMapButton, planButton }
            };
            actionsLayout.SetBinding(IsVisibleProperty, nameof(MagasinViewModel.IsMc18));

            var planSeparator = new BoxView { HeightRequest = 1 };
            planSeparator.SetBinding(IsVisibleProperty, nameof(MagasinViewModel.HasMapMagActivated));

            var planImage = new Image();
            planImage.SetBinding(IsVisibleProperty, nameof(MagasinViewModel.HasMapMagActivated));

            var planLabel = new Label();
            planLabel.SetBinding(IsVisibleProperty, nameof(MagasinViewModel.HasMapMagActivated));

            var planTap = new TapGestureRecognizer();
            planTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(MagasinViewModel.LoadPlanMagasinCommand));

            var planSection = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { planImage, planLabel }
            };
            planSection.SetBinding(IsVisibleProperty, nameof(MagasinViewModel.IsMc18));
            planSection.GestureRecognizers.Add(planTap);

            var planBottomSeparator = new BoxView { HeightRequest = 1 };
            planBottomSeparator.SetBinding(IsVisibleProperty, nameof(MagasinViewModel.HasMapMagActivated));

            var ouvertureSeparator = new BoxView { HeightRequest = 1 };
            ouvertureSeparator.SetBinding(IsVisibleProperty, "Magasin.HasOuvertureExceptionnel");
            var ouvertureSection = new StackLayout();
            ouvertureSection.SetBinding(IsVisibleProperty, "Magasin.HasOuvertureExceptionnel");
            var ouvertureList = new StackLayout();
            ouvertureList.SetBinding(IsVisibleProperty, "Magasin.HasOuvertureExceptionnel");
            ouvertureList.SetBinding(BindableLayout.ItemsSourceProperty, "Magasin.OuvertureExceptionnels");
            ouvertureSection.Children.Add(ouvertureList);

            var fermetureSeparator = new BoxView { HeightRequest = 1 };
            fermetureSeparator.SetBinding(IsVisibleProperty, "Magasin.HasFermetureExceptionnels");
            var fermetureSection = new StackLayout();
            fermetureSection.SetBinding(IsVisibleProperty, "Magasin.HasFermetureExceptionnels");
            var fermetureList = new StackLayout();
            fermetureList.SetBinding(IsVisibleProperty, "Magasin.HasFermetureExceptionnels");
            fermetureList.SetBinding(BindableLayout.ItemsSourceProperty, "Magasin.FermetureExceptionnels");
            fermetureSection.Children.Add(fermetureList);

            var horairesList = new StackLayout();
            horairesList.SetBinding(BindableLayout.ItemsSourceProperty, "Magasin.Horaires");

            var carburantList = new StackLayout();
            carburantList.SetBinding(IsVisibleProperty, nameof(MagasinViewModel.HasCarburant));
            carburantList.SetBinding(BindableLayout.ItemsSourceProperty, "InfoCarburants.Carburants");

            var carburantInfosLabel = new Label();
            carburantInfosLabel.SetBinding(IsVisibleProperty, nameof(MagasinViewModel.HasCarburant));
            carburantInfosLabel.SetBinding(Label.TextProperty, "InfoCarburants.Infos");

            var conceptList = new StackLayout();
            conceptList.SetBinding(IsVisibleProperty, nameof(MagasinViewModel.HasConcepts));
            conceptList.SetBinding(BindableLayout.ItemsSourceProperty, "Magasin.Concepts");

            var applicationList = new StackLayout();
            applicationList.SetBinding(IsVisibleProperty, nameof(MagasinViewModel.HasApplications));
            applicationList.SetBinding(BindableLayout.ItemsSourceProperty, "Magasin.Applications");

            var sitesButton = new Button();
            sitesButton.SetBinding(IsVisibleProperty, nameof(MagasinViewModel.IsMc18));
            sitesButton.SetBinding(Button.CommandProperty, nameof(MagasinViewModel.GoToSitesCommand));

            var socialNetworkList = new StackLayout { Orientation = StackOrientation.Horizontal };
            socialNetworkList.SetBinding(IsVisibleProperty, nameof(MagasinViewModel.HasReseauxSociaux));
            socialNetworkList.SetBinding(BindableLayout.ItemsSourceProperty, nameof(MagasinViewModel.ListKnowedSocialNetwork));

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
    }
}
#pragma warning restore RECS0001
#pragma warning restore RECS0108 // Warns about static fields in generic types
