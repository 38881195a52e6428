using Bill.Extensions;
using Bill.Models.Prospectus.Catalogue;
using Bill.Models.Services;
using Bill.Services;
using Bill.Services.Statistics;
using Bill.Tools.Framework;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Bill.UI.Prospectus.Catalogue
{
    /// <summary>
    /// Modèle de données pour la liste des prospectus
    /// </summary>
    public class ProspectusListViewModel : ViewModelExtended
    {
        #region Fields
        List<ListeProspectusItemResponse> _prospectusList;
        #endregion

        #region Commands

        /// <summary>
        /// Commande de sélection d'un prospectus dans la liste
        /// </summary>
        public Command ProspectusTappedCommand => new Command(ProspectusTapped);

        /// <summary>
        /// Commande de refresh manuel des prospectus
        /// </summary>
        public Command RefreshCommand => new Command(Refresh);
        #endregion

        #region Properties

        /// <summary>
        /// Liste des prospectus disponibles
        /// </summary>
        public List<ListeProspectusItemResponse> ProspectusList
        {
            get { return _prospectusList; }
            set
            {
                Set(() => ProspectusList, ref _prospectusList, value);
                // NoProspectus is computed from ProspectusList, so it needs its own change
                // notification each time the list is assigned, or the empty-state view keeps its
                // old value.
                RaisePropertyChanged(() => NoProspectus);
            }
        }

        /// <summary>
        /// Récupère si la liste des prospectus est vide
        /// </summary>
        public bool NoProspectus => (ProspectusList == null || ProspectusList.Count == 0) && IsLoaded;
        #endregion


        #region Constructors
        /// <summary>
        /// Constructeur par défaut
        /// </summary>
        public ProspectusListViewModel() : base(StatisticsInfo.Modules.Prospectus, NorlavexService.TrackView.None)
        {
            // NoProspectus stays false until the first load completes, so an empty-state message
            // cannot appear before any data has been fetched.
            IsLoaded = false;
            IsLoading = true;
        }

        #endregion

        #region Methods
        /// <summary>
        /// Méthode appelée lors de l'affichage de la vue. Récupère les données du chargement et traite ces dernières
        /// </summary>
        /// <returns></returns>
        public override async Task OnAppearingAsync()
        {
            await Task.Delay(250);
            await LoadAsync();
        }

        /// <summary>
        /// Methode appelée lors du refresh
        /// </summary>
        private void Refresh()
        {
            IsRefreshing = true;
            // The command handler is synchronous, so the load is started without awaiting, and
            // IsRefreshing is cleared only when LoadAsync sets it back on the main thread.
            LoadAsync().FireAndForget();
        }

        /// <summary>
        /// Effectue un appel au service pour récupérer les dernières informations sur les prospectus disponibles
        /// </summary>
        /// <returns></returns>
        private async Task LoadAsync()
        {
            List<ListeProspectusItemResponse> internalList = null;
            internalList = await DependencyService.Get<CRCCacheService>().GetOrFetchAsync<List<ListeProspectusItemResponse>>(ServiceDescriptor.LISTE_PROSPECTUS, ViewModelCancellationToken);
            // The bound properties are set on the main thread because the service call may resume
            // on another thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                // The list is replaced only when the new data differs, which avoids rebuilding the
                // bound list view when the cache returns the same flyers.
                if (!ProspectusList.IsEqualWith(internalList)) //Met à jour uniquement si les données ont changées
                {
                    ProspectusList = internalList;
                }

                // These flags are reset even when the list is unchanged, so the refresh indicator
                // and the loading state always end after a load finishes.
                IsRefreshing = false;
                IsLoading = false;
                IsLoaded = true;
                RaisePropertyChanged(() => NoProspectus);
            });
        }

        /// <summary>
        /// Méthode appelée lors du tap sur un prospectus
        /// </summary>
        /// <param name="prospectusObject"></param>
        private void ProspectusTapped(object prospectusObject)
        {
            // The command parameter is expected to be a ListeProspectusItemResponse, and any other
            // type throws here.
            ListeProspectusItemResponse prospectusResponse = (ListeProspectusItemResponse)prospectusObject;
            var viewModel = new ProspectusReaderViewModel();
            // The reader receives all its parameters as strings, so numeric values are converted
            // before they are passed.
            viewModel.AddParameter("id", prospectusResponse.Id.ToString());
            viewModel.AddParameter("vitesse", prospectusResponse.Vitesse.ToString());
            viewModel.AddParameter("titre", prospectusResponse.Titre);
            viewModel.AddParameter("validite", prospectusResponse.Validite);
            NavigationService.PushViewFromTabControl(viewModel);
        }
        #endregion
    }
}
