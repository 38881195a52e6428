/*
 * A view model that shows one concept of the user's store: its map pin, opening hours, exceptional
 * openings and closures, and actions to call it, get driving directions or open an itinerary. When
 * the page appears it warns if offline, then LoadAsync fetches the store through the cache service
 * and picks the concept whose IdConcept matches the "id" navigation parameter, unless a concept is
 * already set. Setting Concept moves the map camera and raises change notifications for the values
 * derived from it. The commands all act on whichever concept loading selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Bill.Models.Magasin;
using System.Threading.Tasks;
using Bill.Data;
using Newtonsoft.Json;
using Bill.Core;
using Bill.ViewModels;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms.GoogleMaps;
using Bill.Helpers;
using Xamarin.Essentials;
using Bill.Models.Services;
using System.Collections.ObjectModel;
using Bill.Services;
using Bill.Services.Statistics;
using Bill.Tools;
using Bill.Tools.Messages;
using static Bill.Tools.Messages.Msg;

namespace Bill.UI.Magasin
{
    public class ConceptViewModel : ViewModelExtended
    {
        /// <summary>
        /// LoadAsync looks up this key in Parameters to choose which of the store's concepts to
        /// show.
        /// </summary>
        internal const string ConceptIdKey = "id";

        #region Commands

        /// <summary>
        /// Each read of these expression-bodied properties builds a new command instance.
        /// </summary>
        public Command CallMagasinCmd => new Command(CallMagasin);
        public Command RoadMapCmd => new CommandAsync(RoadMap);
        public Command MapPopupCmd => new Command(MapPopup);

        #endregion

        public bool IsMc18 => App.AppContext.IsMc18;

        /// <summary>
        /// True only when Concept and its Horaires list exist and the list has at least one entry.
        /// </summary>
        public bool HasHoraires => Concept?.Horaires != null && Concept?.Horaires.Count > 0;

        /// <summary>
        /// Falls back to an empty list when there is no concept or no list, so the two filters
        /// below never see null.
        /// </summary>
        public List<Horaire> HorairesExceptionnels => Concept?.HorairesExceptionnels ?? new List<Horaire>();
        /// <summary>
        /// Each read filters into a new list; every exceptional entry lands in exactly one of the
        /// two lists, split on IsFermetureExceptionnel.
        /// </summary>
        public List<Horaire> OuverturesExceptionnelles => HorairesExceptionnels.Where(horaire => !horaire.IsFermetureExceptionnel).ToList();
        public List<Horaire> FermeturesExceptionnelles => HorairesExceptionnels.Where(horaire => horaire.IsFermetureExceptionnel).ToList();

        #region Properties

        private Concept _concept;

        public Concept Concept
        {
            get => _concept;
            set
            {
                // MvvmLight's Set returns true only when the value changed, so assigning the same
                // concept again neither moves the camera nor raises notifications.
                if (Set(() => Concept, ref _concept, value))
                {
                    CameraPosition = new Position(Concept.Latitude, Concept.Longitude);
                    // Pins, HasHoraires and the exceptional hours are computed from Concept, so
                    // the view only refreshes them on these explicit notifications.
                    RaisePropertyChanged(() => Pins);
                    RaisePropertyChanged(() => HasHoraires);
                    RaisePropertyChanged(() => OuverturesExceptionnelles);
                    RaisePropertyChanged(() => FermeturesExceptionnelles);
                }
            }
        }

        private Position _cameraPosition;
        public Position CameraPosition { get => _cameraPosition; set => Set(() => CameraPosition, ref _cameraPosition, value); }

        /// <summary>
        /// Rebuilt on every read: one pin at the concept's coordinates with its city as address, or
        /// null while no concept is loaded.
        /// </summary>
        public ObservableCollection<Pin> Pins
        {
            get
            {
                if (Concept != null)
                {
                    var leads = new Pin
                    {
                        Position = new Position(Concept.Latitude, Concept.Longitude),
                        Label = " ",
                        Address = Concept.City,
                        Type = PinType.Generic,
                        Icon = BitmapDescriptorFactory.FromBundle("icone_adresse_monmagasin")
                    };

                    return new ObservableCollection<Pin>
                    {
                        leads
                    };
                }
                return null;
            }
        }
        #endregion

        #region CTOR & Init

        public ConceptViewModel() : base(StatisticsInfo.Modules.Store, NorlavexService.TrackView.None)
        {

        }

        #endregion

        public override Task OnAppearingAsync()
        {
            if (!IsNetworkConnected)
            {
                Messenger.Default.Send(new DisplayStatusMessage(DisplayStatusMessage.GeneralMessage.NoConnexion, DisplayStatusMessage.Severity.Warning));
            }
            // The offline warning does not stop loading; LoadAsync still runs.
            return LoadAsync();
        }

        private async Task LoadAsync()
        {
            try
            {
                IsLoaded = false;
                IsLoading = true;
                var entity = await DependencyService.Get<CRCCacheService>().GetOrFetchAsync<Bill.Models.Magasin.Magasin>(ServiceDescriptor.MON_MAGASIN, ViewModelCancellationToken);

                // With no store entity, NoConnectionNoData is set and IsLoaded stays false, while
                // the finally block still clears IsLoading.
                if (entity == null)
                {
                    NoConnectionNoData = true;
                    return;
                }
                // Opened by its link ("magasin/concepts?id="), the concept is the store's one with that id.
                if (Concept == null)
                    Concept = entity.Concepts?.FirstOrDefault(concept => concept.IdConcept == Parameters.FirstOrDefault(parameter => parameter.Key == ConceptIdKey)?.Value);
                IsLoaded = true;
            }
            finally
            {
                IsLoading = false;
            }
        }

        private void CallMagasin()
        {
            try
            {
                // Spaces and dots are stripped before dialing, so "01 23.45" becomes "012345"; any
                // exception is only logged.
                PhoneDialer.Open(Concept.Phone.Replace(" ", string.Empty).Replace(".", string.Empty));
            }
            catch (Exception e)
            {
                Logger.WriteLog(e);
            }
        }

        private async Task RoadMap()
        {
            try
            {
                // Opens the device's map app with driving directions to the concept's coordinates,
                // labelled with its name; any failure is logged and shown as a no-connection
                // error.
                await Xamarin.Essentials.Map.OpenAsync(new Location(Concept.Latitude, Concept.Longitude), new MapLaunchOptions
                {
                    Name = Concept.Name,
                    NavigationMode = Xamarin.Essentials.NavigationMode.Driving
                });
            }
            catch (Exception e)
            {
                Logger.WriteLog(e);
                MessageHelper.DisplayError(TextResources.Commun_PopUp_Oups,
                                                     TextResources.Commun_PasDeConnexion_Description);
            }
        }

        /// <summary>
        /// Only outside the Mc18 context does this push the itinerary screen modally with this
        /// concept as Place; otherwise the command does nothing.
        /// </summary>
        private async void MapPopup()
        {
            if (!App.AppContext.IsMc18)
            {
                var vm = new ItineraryViewModel
                {
                    Place = Concept
                };
                await NavigationService.PushModal(vm);
            }
        }
    }
}
