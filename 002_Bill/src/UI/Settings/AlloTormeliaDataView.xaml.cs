/*
 * A settings page hosts a web view that shows a support page and drives a loading indicator. The
 * view forwards each completed web navigation to the view model's PageLoadedCmd, which marks the
 * page loaded and clears IsLoading. When no URL was given, OnAppearingAsync reads it from the
 * cached settings if the device is online. OnAppearing either flags the missing connection and
 * sends a warning, or assigns the bound Url to start navigation.
 */
using Xamarin.Forms;

namespace Bill.UI.Settings
{
    public partial class AlloTormeliaDataView : Bill.Controls.Navigation.TabContentView
    {
        public AlloTormeliaDataView()
        {
            InitializeComponent();
        }

        void Handle_Navigated(object sender, Xamarin.Forms.WebNavigatedEventArgs e)
        {
            // BindingContext must be an AlloTormeliaDataViewModel for this cast to succeed.
            var vm = (AlloTormeliaDataViewModel)BindingContext;

            if (vm.PageLoadedCmd.CanExecute(sender))
                vm.PageLoadedCmd.Execute(sender);
        }
    }

    public class AlloTormeliaDataViewModel : ViewModelExtended
    {
        /// <summary>
        /// The target address is kept apart from the bound Url so each appearance can assign it
        /// again.
        /// </summary>
        string _urlToLoad;
        string _url;
        public string Url
        {
            get => _url;
            set => Set(() => Url, ref _url, value);
        }

        public string PageTitle { get; private set; }

        public Command PageLoadedCmd { get; set; }

        public AlloTormeliaDataViewModel(string urlToLoad, string pageTitle)
            : base(Services.Statistics.StatisticsInfo.Modules.None, Services.NorlavexService.TrackView.None)
        {
            PageLoadedCmd = new Command(PageLoaded);
            this.IsLoaded = false;

            _urlToLoad = urlToLoad;
            PageTitle = pageTitle;
        }

        /// <summary>
        /// Opened by its link, the page shows the support address of the settings.
        /// </summary>
        public AlloTormeliaDataViewModel() : this(null, Data.TextResources.Reglages_Support_AlloTormelia)
        {
        }

        public override async System.Threading.Tasks.Task OnAppearingAsync()
        {
            // Only the parameterless constructor leaves _urlToLoad null; once fetched it is
            // stored, so later appearances skip the fetch, and a null settings result leaves both
            // fields null.
            if (_urlToLoad == null && IsNetworkConnected)
                Url = _urlToLoad = (await DependencyService.Get<Services.CRCCacheService>().GetOrFetchAsync<Models.Settings.Settings>(Models.Services.ServiceDescriptor.GET_SETTINGS, ViewModelCancellationToken))?.AlloTormeliaURL;
        }

        public override void OnAppearing()
        {
            // The indicator is raised first; only PageLoaded or one of the branches below lowers
            // it.
            IsLoading = true;

            base.OnAppearing();

            if(!IsNetworkConnected)
            {
                NoConnectionNoData = true;
                IsLoading = false;
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new Tools.Messages.Msg.DisplayStatusMessage(Tools.Messages.Msg.DisplayStatusMessage.GeneralMessage.NoConnexion, Tools.Messages.Msg.DisplayStatusMessage.Severity.Warning));
            }
            else
            {
                // The same Url triggers no new navigation, so PageLoaded would not clear the indicator.
                if (IsLoaded && Url == _urlToLoad)
                    IsLoading = false;
                Url = _urlToLoad;
                NoConnectionNoData = false;
            }
        }

        void PageLoaded()
        {
            // IsLoaded tells OnAppearing that a page was already shown, for its same-URL check.
            this.IsLoaded = true;
            IsLoading = false;
        }
    }
}
