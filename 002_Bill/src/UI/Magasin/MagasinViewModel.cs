/*
 * Backs the store tab, which shows the user's current store with a map pin, today's opening
 * status, phone, social networks, concepts and fuel prices. The constructor takes the store
 * already held in App.AppContext and builds the opening text from it. The first OnAppearing starts
 * one load through the cache service: the store first, then fuel info. Later appearances only
 * reread the store from the context, and Refresh loads again on demand. Setting Magasin recentres
 * the camera, rebuilds the pin and raises the dependent flags, while the commands wrap navigation,
 * the dialer, maps and links.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using GalaSoft.MvvmLight.Messaging;
using Bill.Core;
using Bill.Data;
using Bill.Helpers;
using Bill.Models.Services;
using Bill.Models.Magasin;
using Bill.Models.Partenaire;
using Bill.Services;
using Bill.Services.ActionForSocialNetwork;
using Bill.Tools.Framework;
using static Bill.Tools.Messages.Msg;
using static Bill.Services.NorlavexService;
using Bill.UI.Magasin.Plan.List;
using Bill.Services.Http;
using Bill.Services.Statistics;
using Bill.UI.Liens;
using Bill.UI.TabControl;

namespace Bill.UI.Magasin
{
    public class MagasinViewModel : ViewModelExtended
    {
        /// <summary>
        /// Used only by GoToApplication to open a partner's links.
        /// </summary>
        private readonly LinkHelper _linkHelper = new LinkHelper();

        /// <summary>
        /// Becomes true right after the first OnAppearing starts LoadAsync, so later appearances
        /// skip the fetch and only resync Magasin from the context.
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// Each command property returns a new Command every time it is read; apart from the
        /// delegate it wraps, it holds no state.
        /// </summary>
        public Command CallMagasinCommand =>
            new Command(CallMagasin);

        /// <summary>
        /// RoadMap returns a Task, so it is wrapped in CommandAsync instead of a plain Command.
        /// </summary>
        public Command RoadMapCommand =>
            new CommandAsync(RoadMap);

        public Command LoadPlanMagasinCommand =>
            new Command(LoadPlanMagasin);

        public Command MapPopupCommand =>
            new Command(MapPopup);

        public Command ChangeMagasinCommand =>
            new Command(ChangeMagasin);

        public Command GoToSitesCommand =>
            new Command(GoToSites);

        /// <summary>
        /// Pull-to-refresh entry point; the lambda awaits Refresh, which drives IsRefreshing.
        /// </summary>
        public Command RefreshCommand =>
          new Command(async () =>
          {
              await Refresh();
          });

        public Command ReseauxSocialCommand =>
            new Command<SocialNetwork>(ReseauxSocialTapped);

        public Command GoToConceptCommand =>
            new Command<Concept>(GoToConcept);

        public Command GoToApplicationCommand =>
            new Command<Partenaire>(GoToApplication);

        private Bill.Models.Magasin.Magasin _magasin;

        public Bill.Models.Magasin.Magasin Magasin
        {
            get => _magasin;
            set
            {
                // Dependent updates run only when Set reports a change and the new store is
                // non-null with a non-blank name, so assigning the same store or null leaves the
                // camera, pin and flags as they were.
                if (Set(() => Magasin, ref _magasin, value)
                    && _magasin != null
                    && !string.IsNullOrWhiteSpace(Magasin.Name))
                {
                    CameraPosition = new Position(Magasin.Latitude, Magasin.Longitude);
                    CreatePinPoints();
                    RaisePropertyChanged(() => HasMapMagActivated);
                    RaisePropertyChanged(() => HasPhoneNumber);
                    RaisePropertyChanged(() => ListKnowedSocialNetwork);
                    RaisePropertyChanged(() => HasReseauxSociaux);
                    RaisePropertyChanged(() => HasConcepts);
                    RaisePropertyChanged(() => HasHoraires);
                }
            }
        }

        /// <summary>
        /// Reads the text that FormatOpenOrCloseWithHoraire stores in
        /// App.AppContext.CurrentHoraire.
        /// </summary>
        public string MagasinHoraire => App.AppContext.CurrentHoraire;

        /// <summary>
        /// Drops entries whose type is UNKNOWN; with three networks of which one is UNKNOWN, two
        /// are returned. Without a store or networks it returns a new empty list, never null, so
        /// HasReseauxSociaux can call Any directly.
        /// </summary>
        public List<SocialNetwork> ListKnowedSocialNetwork
        {
            get
            {
                if (Magasin != null && Magasin.ReseauxSociaux != null && Magasin.ReseauxSociaux.Count > 0)
                {
                    return Magasin
                        .ReseauxSociaux
                        .Where(x => x.TypeEnum != App.SocialNetworkType.UNKNOWN)
                        .ToList();
                }

                return new List<SocialNetwork>();
            }
        }

        /// <summary>
        /// After CreatePinPoints this collection holds at most one pin, because it is cleared
        /// before each add.
        /// </summary>
        private ObservableCollection<Pin> _pins = new ObservableCollection<Pin>();

        public ObservableCollection<Pin> Pins
        {
            get => _pins;
            set => Set(() => Pins, ref _pins, value);
        }

        private Position _cameraPosition;

        public Position CameraPosition
        {
            get => _cameraPosition;
            set => Set(() => CameraPosition, ref _cameraPosition, value);
        }

        private InfoCarburants _infoCarburants;

        public InfoCarburants InfoCarburants
        {
            get => _infoCarburants;
            set
            {
                // HasCarburant is raised even when Set reports no change.
                Set(() => InfoCarburants, ref _infoCarburants, value);
                RaisePropertyChanged(() => HasCarburant);
            }
        }

        public bool IsMc18 => App.AppContext.IsMc18;
        /// <summary>
        /// IsNetworkConnected raises no notification here, so LoadAsync raises this property by
        /// hand at the end of a load.
        /// </summary>
        public bool IsNotMc18AndHasNetwork => !App.AppContext.IsMc18 && IsNetworkConnected;

        /// <summary>
        /// Expects Carburants to be non-null whenever InfoCarburants is set.
        /// </summary>
        public bool HasCarburant => InfoCarburants != null && InfoCarburants.Carburants.Count > 0;
        public bool HasReseauxSociaux => ListKnowedSocialNetwork.Any() && !IsMc18;
        public bool HasConcepts => Magasin?.Concepts != null && Magasin.Concepts.Count > 0;
        public bool HasApplications => Magasin?.Applications != null && Magasin.Applications.Count > 0;
        public bool HasHoraires => Magasin?.Horaires != null && Magasin.Horaires.Count > 0;
        public bool HasHorairesExceptions => Magasin != null && Magasin.HasException;
        public bool HasPhoneNumber => Magasin != null && !string.IsNullOrEmpty(Magasin.Phone);
        /// <summary>
        /// Re-evaluated by the CurrentServiceBaseUrlUpdatedMsg handler registered in the
        /// constructor.
        /// </summary>
        public bool HasMapMagActivated => ServiceDescriptor.PLAN_MAGASIN.IsActivated();

        public MagasinViewModel()
            : base(StatisticsInfo.Modules.Store, TrackView.MonMagasin)
        {
            // Assigning through the property prepares the camera and pin before any fetch;
            // UpdateHeader then reads the store from the context, not from this property.
            Magasin = App.AppContext.CurrentMagasin;

            UpdateHeader();

            // These flags stay this way until the continuation started in the first OnAppearing
            // flips them.
            IsLoaded = false;
            IsLoading = true;

            Messenger.Default.Register<CurrentServiceBaseUrlUpdatedMsg>(this, (obj) =>
            {
                RaisePropertyChanged(nameof(HasMapMagActivated));
            });

            //Current store has been updated in another page
            //Pop page
            //Pop tabcontrol magasin
            //Replace tabControl from home
            Messenger.Default.Register<CurrentMagasinUpdatedMsg>(this, (obj) =>
            {
                NavigationService.PopViewFromTabControl();

                // The tab replacement is marshalled to the UI thread after the pop.
                ThreadHelper.InvokeOnUIThread(() =>
                {
                    NavigationService.ReplaceViewFromTabControl(Tabs.Magasin, true);
                });
            });
        }

        private async Task Refresh()
        {
            // Both flag changes are queued to the main thread, so the reset to false is queued
            // after the set to true.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => IsRefreshing = true);
            // Passes the connection state as forceUpdate: online, the cache is bypassed; offline,
            // the fetch is not forced.
            await LoadAsync(IsNetworkConnected);
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => IsRefreshing = false);
        }

        public override void OnAppearing()
        {
            base.OnAppearing();

            if (_isInitialized)
            {
                Magasin = App.AppContext.CurrentMagasin;
            }
            else
            {
                IsLoaded = false;
                IsLoading = true;

                // ContinueWith runs whether LoadAsync completed, faulted or was cancelled, so the
                // loading flags are reset in every case; the returned task is discarded.
                _ = LoadAsync().ContinueWith((task) =>
                {
                    ThreadHelper.InvokeOnUIThread(() =>
                    {
                        IsLoaded = true;
                        IsLoading = false;
                    });
                });

                // Set synchronously right after the load starts, so appearing again before it
                // finishes does not start a second load.
                _isInitialized = true;
            }
        }

        /// <summary>
        /// Order matters: fetch the store, stop if the view model was cancelled, assign the store
        /// on the UI thread, then fetch fuel and stamp its date.
        /// </summary>
        private async Task LoadAsync(bool forceUpdate = false)
        {
            try
            {
                //Get datas of Magasin
                var magasin = await DependencyService.Get<CRCCacheService>().GetOrFetchAsync<Bill.Models.Magasin.Magasin>(ServiceDescriptor.MON_MAGASIN, ViewModelCancellationToken, forceUpdate);

                // On cancellation, neither Magasin nor fuel info is touched.
                if (ViewModelCancellationToken.IsCancellationRequested)
                {
                    return;
                }

                ThreadHelper.InvokeOnUIThread(() =>
                {
                    Magasin = magasin;
                });

                //Get Carburant
                var forceFuelUpdate = forceUpdate || App.AppContext.DateCarburant != DateTime.Today;

                InfoCarburants = await DependencyService.Get<CRCCacheService>().GetOrFetchAsync<InfoCarburants>(ServiceDescriptor.INFO_CARBURANT, ViewModelCancellationToken, forceFuelUpdate);

                // The date is stamped only for a non-null result, so a failed fetch leaves the
                // next load forcing again.
                if (InfoCarburants != null)
                {
                    App.AppContext.DateCarburant = DateTime.Today;
                }

                //when loading store and have network signal this should refresh IsNotMc18AndHasNetwork to display fuel prices only once store is loaded
                RaisePropertyChanged(nameof(IsNotMc18AndHasNetwork));
            }
            catch (NoConnectionException)
            {
                // Only NoConnectionException is caught here, and it shows the no-connection popup.
                MessageHelper.DisplayError(TextResources.Commun_PopUp_Desole, TextResources.Commun_PasDeConnexion_Description);
            }
        }

        private void CallMagasin()
        {
            try
            {
                // Strips spaces and dots before dialing, so "01 23.45" becomes "012345"; any
                // exception, such as a null Phone, is only logged.
                PhoneDialer.Open(Magasin.Phone.Replace(" ", string.Empty).Replace(".", string.Empty));
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex);
            }
        }

        private async Task RoadMap()
        {
            try
            {
                // Opens the platform map app at the store's coordinates, labelled with its name; a
                // failure is logged and shown as the no-connection popup.
                await Xamarin.Essentials.Map.OpenAsync(new Location(Magasin.Latitude, Magasin.Longitude),
                            new MapLaunchOptions
                            {
                                Name = Magasin.Name,
                                NavigationMode = NavigationMode.Default
                            });
            }
            catch (Exception ex)
            {
                Logger.WriteLog(ex);
                MessageHelper.DisplayError(TextResources.Commun_PopUp_Oups, TextResources.Commun_PasDeConnexion_Description);
            }
        }

        /// <summary>
        /// The command parameter is ignored.
        /// </summary>
        private void LoadPlanMagasin(object obj)
        {
            NavigationService.PushViewFromTabControl<PlanHomeListViewModel>();
        }

        private async void MapPopup()
        {
            // On MC18 the itinerary modal is not opened.
            if (App.AppContext.IsMc18)
                return;

            var viewModel = new ItineraryViewModel();
            await NavigationService.PushModal(viewModel);

        }

        private void CreatePinPoints()
        {
            if (Magasin != null && !string.IsNullOrWhiteSpace(Magasin.Name))
            {
                // The pin's position, address and label come from the current store; the icon is
                // loaded from a bundled resource by name.
                Pin pin = new Pin
                {
                    Position = new Position(Magasin.Latitude, Magasin.Longitude),
                    Address = Magasin.City,
                    Type = PinType.Place,
                    Label = Magasin.Name,
                    Icon = BitmapDescriptorFactory.FromBundle("icone_adresse_monmagasin")
                };

                ThreadHelper.InvokeOnUIThread(() =>
                {
                    // Clearing and adding on the UI thread leaves the bound collection with
                    // exactly this one pin.
                    Pins.Clear();
                    Pins.Add(pin);
                });
            }
        }

        private void ChangeMagasin()
        {
            // Offline, a message is sent through the messenger and the store list is not opened.
            if (!IsNetworkConnected)
            {
                Messenger.Default.Send(new DisplayMsg(true) { Message = TextResources.Magasin_PopUp_PasInternet });
                return;
            }

            NavigationService.PushViewFromTabControl<MagasinListViewModel>();
        }

        private void GoToConcept(Concept concept)
        {
            // The tapped concept is set on the new view model before it is pushed.
            var conceptVm = new ConceptViewModel
            {
                Concept = concept
            };

            NavigationService.PushViewFromTabControl(conceptVm);
        }

        private void GoToApplication(Partenaire partenaire)
        {
            // Both the store URL and the app URL are handed to LinkHelper.
            _linkHelper.OpenURL(partenaire.StoreURL, partenaire.AppURL);
        }

        private void ReseauxSocialTapped(SocialNetwork obj)
        {
            // Passes the network's Id and type to the URL scheme service.
            UrlSchemeService.openSocialNetworkUrl(obj.Id, obj.TypeEnum);
        }

        private async void GoToSites()
        {
            var viewModel = new LiensViewModel();
            await NavigationService.PushModal(viewModel);
        }

        private void UpdateHeader()
        {
            // Works on the context's store rather than Magasin; with no store it does nothing, and
            // MagasinName is not raised.
            if (App.AppContext.CurrentMagasin == null)
            {
                return;
            }

            try
            {
                // With Horaires null, no text is computed, but MagasinName is still raised.
                if (App.AppContext.CurrentMagasin.Horaires != null)
                {
                    // Les horaires exceptionnels remplacent completement les horaires reguliers
                    if (App.AppContext.CurrentMagasin.HorairesExceptionnels != null && App.AppContext.CurrentMagasin.HorairesExceptionnels.Any(horaire => horaire.Date.HasValue && horaire.Date.Value.Date == DateTime.Today))
                    {
                        // Single throws when more than one exceptional entry falls on today's date;
                        // the catch below swallows that, so CurrentHoraire keeps its
                        // previous value.
                        var horaireExceptionnel = App.AppContext.CurrentMagasin.HorairesExceptionnels.Single(horaire => horaire.Date.HasValue && horaire.Date.Value.Date == DateTime.Today);

                        FormatOpenOrCloseWithHoraire(horaireExceptionnel);
                    }
                    else
                    {
                        // Each entry flagged IsToday overwrites the text, so the last one wins; if
                        // none is today, CurrentHoraire keeps its earlier value.
                        foreach (var horaire in App.AppContext.CurrentMagasin.Horaires)
                        {
                            if (horaire.IsToday)
                            {
                                FormatOpenOrCloseWithHoraire(horaire);
                            }
                        }
                    }
                }

                RaisePropertyChanged(() => MagasinName);
            }
            catch (Exception e)
            {
                // The exception's message is read and nothing else happens, so CurrentHoraire
                // keeps its earlier value and MagasinName is not raised.
                var temp = e.Message;
            }
        }

        private void FormatOpenOrCloseWithHoraire(Horaire horaire)
        {
            string horaireText;

            // Compares total minutes against the current time of day. For a day from 08:30 to
            // 20:00, at 07:00 the "opens at" text gets "08" and "30"; at 12:00 the "closes at"
            // text gets "20" and "00". After 20:00, or with no usable times, the closed text is
            // used.
            if (horaire.HoraireDebut.HasValue && horaire.HoraireDebut.Value.TotalMinutes > DateTime.Now.TimeOfDay.TotalMinutes)
            {
                horaireText = string.Format(TextResources.Home_Horaire_OuvreA,
                    horaire.HoraireDebut.Value.Hours.ToString("00"),
                    horaire.HoraireDebut.Value.Minutes.ToString("00"));
            }
            else if (horaire.HoraireFin.HasValue && horaire.HoraireFin.Value.TotalMinutes > DateTime.Now.TimeOfDay.TotalMinutes)
            {
                horaireText = string.Format(TextResources.Home_Horaire_FermeA,
                    horaire.HoraireFin.Value.Hours.ToString("00"),
                    horaire.HoraireFin.Value.Minutes.ToString("00"));
            }
            else
            {
                horaireText = TextResources.Home_Horaire_Fermeture;
            }

            // Records the day the text was computed, next to the text itself.
            App.AppContext.CurrentHoraireComputed = DateTime.Today;
            App.AppContext.CurrentHoraire = horaireText;
        }
    }
}
