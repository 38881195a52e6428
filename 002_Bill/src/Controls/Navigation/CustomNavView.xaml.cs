using Bill.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.Controls.Navigation
{
    /// <summary>
    /// ContentView permettant de créer la nouvelle barre de navigation customisée iOS/Android.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomNavView : ContentView, IDisposable
    {
        /// <summary>
        /// Label du titre de la nav bar
        /// </summary>
        public Label LblTitle;

        /// <summary>
        /// Label du sous-titre de la nav bar
        /// </summary>
        public Label LblSubTitle;

        #region Properties bind

        /// <summary>
        /// B<inheritdoc cref="Bill.Controls.Navigation.CustomNavView"/>
        /// </summary>
        public static readonly BindableProperty HasBackButtonProperty = BindableProperty.Create(nameof(HasBackButton), typeof(bool), typeof(CustomNavView), false, BindingMode.TwoWay);

        /// <summary>
        /// B<inheritdoc cref="Bill.Controls.Navigation.CustomNavView"/>
        /// </summary>
        public bool HasBackButton
        {
            get { return (bool)GetValue(HasBackButtonProperty); }
            set { SetValue(HasBackButtonProperty, value); }
        }

        /// <summary>
        /// BindableProperty pour afficher le bouton close
        /// </summary>
        public static readonly BindableProperty BackButtonIsCloseProperty = BindableProperty.Create(nameof(BackButtonIsClose), typeof(bool), typeof(CustomNavView), false, BindingMode.TwoWay, null, BackButtonIsCloseChanged);

        /// <summary>
        /// Met à jour HasBackButton si BackButtonIsClose est changé
        /// </summary>
        private static void BackButtonIsCloseChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((CustomNavView)bindable).HasBackButton = !(bool)newValue;
        }

        /// <summary>
        /// Afficher le bouton close
        /// </summary>
        public bool BackButtonIsClose
        {
            get { return (bool)GetValue(BackButtonIsCloseProperty); }
            set {
                SetValue(BackButtonIsCloseProperty, value);
                // The close and back buttons share the same slot logic: setting close to true
                // hides the back arrow, and false shows it again. HasBackButton is set after the
                // value is stored, so it reads the new value.
                HasBackButton = !BackButtonIsClose;
            }
        }

        /// <summary>
        /// Permet d'utiliser une commande personnalisée lors du click sur le bouton retour de la nav bar.
        /// </summary>
        public static readonly BindableProperty BackCommandOverrideProperty = BindableProperty.Create(nameof(BackCommandOverride), typeof(Command), typeof(CustomNavView));

        /// <summary>
        /// Permet d'utiliser une commande personnalisée lors du click sur le bouton retour de la nav bar.
        /// </summary>
        public Command BackCommandOverride
        {
            get { return (Command)GetValue(BackCommandOverrideProperty); }
            set { SetValue(BackCommandOverrideProperty, value); }
        }

        /// <summary>
        /// BindableProperty pour le Title
        /// </summary>
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(CustomNavView), string.Empty, BindingMode.TwoWay, null, TitleChanged);

        /// <summary>
        /// Permet d'utiliser une commande personnalisée lors d'un tap sur la navbar.
        /// </summary>
        public static readonly BindableProperty TapOnNavbarCommandProperty = BindableProperty.Create(nameof(TapOnNavbarCommand), typeof(Command), typeof(CustomNavView));

        /// <summary>
        /// Permet d'utiliser une commande personnalisée lors d'un tap sur la navbar.
        /// </summary>
        public Command TapOnNavbarCommand
        {
            get { return (Command)GetValue(TapOnNavbarCommandProperty); }
            set { SetValue(TapOnNavbarCommandProperty, value); }
        }

        /// <summary>
        /// Booléen permettant de récupérer un ModaleNavigation 
        /// pour afficher le bouton close.
        /// </summary>
        public bool IsModal { get; set; }

        /// <summary>
        /// Permet d'afficher le Title dans la NavBar
        /// </summary>
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// Bindable property for the Subtitle
        /// </summary>
        public static readonly BindableProperty SubTitleProperty = BindableProperty.Create(nameof(SubTitle), typeof(string), typeof(CustomNavView), string.Empty, BindingMode.TwoWay, null, SubTitleChanged);

        /// <summary>
        /// Permet d'afficher le SubTitle dans la NavBar
        /// </summary>
        public string SubTitle
        {
            get { return (string)GetValue(SubTitleProperty); }
            set { SetValue(SubTitleProperty, value); }
        }

        /// <summary>
        /// Champ de stockage de l'icône de la nav bar
        /// </summary>
        private string _navBarIcon = string.Empty;

        /// <summary>
        /// Permet d'afficher le NavBarIcon dans la NavBar
        /// </summary>
        public string NavBarIcon
        {
            get { return _navBarIcon; }
            set {
                _navBarIcon = value;
                OnPropertyChanged(nameof(NavBarIcon));
            }
        }

        /// <summary>
        /// Champ de stockage de la couleur de fond de la nav bar
        /// </summary>
        private Color _navBarBackgroundColor = Color.White;

        /// <summary>
        /// Couleur de fond de la nav bar.
        /// </summary>
        public Color NavBarBackgroundColor {
            get { return _navBarBackgroundColor; }
            set {
                // All derived colours depend on this value, so each dependent property is
                // signalled here. Without these notifications, the text, the back arrow and the
                // close icon would keep their old colours.
                _navBarBackgroundColor = value;
                OnPropertyChanged(nameof(NavBarBackgroundColor));
                OnPropertyChanged(nameof(TextColor));
                OnPropertyChanged(nameof(BackColor));
                OnPropertyChanged(nameof(CloseButtonImageSource));
            }
        }

        /// <summary>
        /// Obtient l'URI d'accès à l'ressource du bouton close en fonction de la 
        /// couleur de fond de la nav bar.
        /// </summary>
        public string CloseButtonImageSource {
            get {
                // Only exact white selects the dark close icon. Any other background, including
                // near-white, uses the white icon.
                if(NavBarBackgroundColor == Color.White)
                {
                    return "commun_navigationBar_close";
                }
                else
                {
                    return "commun_navigation_closewhite";
                }
            }
        }

        /// <summary>
        /// Couleur du bouton retour, qui dépend de la couleur de fond
        /// </summary>
        public Color BackColor
        {
            get
            {
                // The primary colour comes from application resources, so a missing
                // "TormeliaPrimaryColor" key fails here when the background is white.
                if (NavBarBackgroundColor == Color.White)
                {
                    // Si c'est blanc on prend la couleur primaire
                    return (Color)Application.Current.Resources["TormeliaPrimaryColor"];
                }
                else
                {
                    // Si ce n'est pas blanc on met en blanc
                    return Color.White;
                }
            }
        }

        /// <summary>
        /// Couleur du texte de la nav bar, qui dépend de la couleur de fond
        /// </summary>
        public Color TextColor
        {
            get
            {
                if(NavBarBackgroundColor == Color.White)
                {
                    // Sur un fond blanc le texte est noir
                    return Color.Black;
                }
                else
                {
                    // Sur une couleur de fond différente, le texte est blanc
                    return Color.White;
                }
            }
        }

        /// <summary>
        /// Champ de stockage de l'état d'activation de l'ombre en bas de la nav bar
        /// </summary>
        private bool _isNavBarShadowEnabled = true;

        /// <summary>
        /// Active l'ombre en bas de la nav bar.
        /// </summary>
        public bool IsNavBarShadowEnabled
        {
            get { return _isNavBarShadowEnabled; }
            set
            {
                // Setting the same value raises no notification, so the shadow trigger is not
                // re-evaluated.
                if(_isNavBarShadowEnabled != value)
                {
                    _isNavBarShadowEnabled = value;
                    OnPropertyChanged(nameof(IsNavBarShadowEnabled));
                }
            }
        }

        /// <summary>
        /// Getter only pour la commande retour de la nav bar.
        /// </summary>
        public Command BackCommand {
            // Each read builds a new Command around GoBack, so bindings that re-read this property
            // get a different instance.
            get { return new Command(GoBack); }
        }

        #endregion Properties bind

        /// <summary>
        /// Constructeur par default
        /// </summary>
        public CustomNavView()
        {
            InitializeComponent();

            // Pour que la la nav bar soit à la bonne hauteur.
            HeightRequest = ((GridLength)Application.Current.Resources["GridLengthHeightNavBar"]).Value;
        }

        /// <summary>
        /// Lors de l'ajout d'un enfant on accroche les labels pour le title/subtitle.
        /// </summary>
        /// <param name="child"></param>
        protected override void OnChildAdded(Element child)
        {
            base.OnChildAdded(child);
            // The labels are looked up on the first child added. Later children keep the
            // references already found, unless the earlier search returned null.
            if (LblTitle == null)
            {
                LblTitle = child.FindByName<Label>("lblTitleT");
            }

            if (LblSubTitle == null)
            {
                LblSubTitle = child.FindByName<Label>("lblSubTitleT");
            }

            // Template parts bind to this view, not to the page's context, so bindings like Title,
            // NavBarBackgroundColor and BackCommand resolve against this control. Without this
            // line they would look for those names on the page's view model.
            child.BindingContext = this;
        }

        #region Bindable Methods

        /// <summary>
        /// Met à jour le label Title si le champs Title est changé
        /// </summary>
        /// <param name="bindable"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        private static void TitleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            CustomNavView customNavView = (CustomNavView)bindable;
            // LblTitle is only assigned once the template child is added in OnChildAdded. A Title
            // set before that point would dereference a null label here.
            customNavView.LblTitle.Text = (string)newValue;
        }

        /// <summary>
        /// Met à jour le label SubTitle si le champs SubTitle est changé
        /// </summary>
        /// <param name="bindable"></param>
        /// <param name="oldValue"></param>
        /// <param name="newValue"></param>
        private static void SubTitleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            CustomNavView customNavView = (CustomNavView)bindable;
            // An empty or blank subtitle hides the label and leaves its previous text in place.
            // Only a non-blank value updates the text.
            if (string.IsNullOrWhiteSpace((string)newValue))
            {
                customNavView.LblSubTitle.IsVisible = false;
            }
            else
            {
                customNavView.LblSubTitle.Text = (string)newValue;
                customNavView.LblSubTitle.IsVisible = true;
            }
        }

        #endregion Bindable Methods

        /// <summary>
        /// Met à jour le Content de la contentview pour ajouter les boutons de navigation de la page via la componente
        /// </summary>
        /// <param name="_navButtons"></param>
        internal void AddNavButtons(View _navButtons)
        {
            // The page buttons become the Content, which the template's ContentPresenter shows in
            // the right column. That column is hidden while BackButtonIsClose is true.
            Content = _navButtons;
        }

        /// <summary>
        /// Revient à la page que l'on etait
        /// </summary>
        public void GoBack()
        {
            NavigationService navigationService = DependencyService.Get<NavigationService>();

            // Si un override à été set la commande override s'execute en premier
            if (BackCommandOverride != null)
            {
                BackCommandOverride.Execute(null);
            }
            else
            {
                // Without an override, the route depends on IsModal. Outside a modal, nothing
                // happens when the tab control has no view to pop.
                if (!IsModal)
                {
                    if (navigationService.HasViewFromTabControl())
                    { navigationService.PopViewFromTabControl(); }
                }
                else
                {
                    // A modal that hosts its own navigation page and has pages below the top one
                    // pops inside that stack first. Only the last page of the modal, or a modal
                    // that is not a navigation page, closes the modal itself.
                    if (DependencyService.Get<NavigationService>().CurrentModalIsNavigationPage && DependencyService.Get<NavigationService>().CurrentModalNavigationIsNotLast)
                    {
                        DependencyService.Get<NavigationService>().PopBackInNavigationPage();
                    }
                    else
                    {
                        DependencyService.Get<NavigationService>().PopModal(false, true);
                    }
                }
            }
        }

        /// <summary>
        /// Methode pour libérer les ressources après utilisation
        /// </summary>
        public void Dispose()
        {
            // Clearing the context detaches the bindings that were set on this view.
            BindingContext = null;
        }
    }
}
