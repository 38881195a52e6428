/*
 * Shows one location on a map. When the page appears, loading starts on a background task. If no
 * place was assigned beforehand, it falls back to the current store. It then switches to the UI
 * thread to centre the camera on the place at zoom 14 and add a single pin for it. The view binds
 * to Pins and MoveCameraRequest.
 */
using Bill.Models.Magasin;
using Bill.Services;
using Bill.Services.Statistics;
using Bill.Tools.Framework;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.GoogleMaps.Bindings;

namespace Bill.UI.Magasin
{
    public class ItineraryViewModel : ViewModelExtended
    {

        public ItineraryViewModel() : base(StatisticsInfo.Modules.Store, NorlavexService.TrackView.None)
        {

        }
        private ObservableCollection<Pin> _pins = new ObservableCollection<Pin>();

        public ObservableCollection<Pin> Pins
        {
            get => _pins;
            set => Set(() => Pins, ref _pins, value);
        }

        private IWithLocalization _place;

        public IWithLocalization Place
        {
            get => _place;
            set => Set(() => Place, ref _place, value);
        }

        public MoveCameraRequest MoveCameraRequest { get; } = new MoveCameraRequest();

        /// <summary>
        /// Setting Handled stops the map library's default reaction to a pin tap. The getter builds
        /// a new Command on each read.
        /// </summary>
        public ICommand PinClickedCommand => new Command<PinClickedEventArgs>((args) =>
        {
            args.Handled = true;
        });

        public override void OnAppearing()
        {
            base.OnAppearing();
            // Loading runs on the thread pool and is not awaited, so OnAppearing returns before
            // the pin and camera are set.
            Task.Run(LoadAsync).ConfigureAwait(false);
        }

        private async Task LoadAsync()
        {
            IsLoading = true;

            // A Place assigned by the caller before the page appears takes precedence over the
            // current store.
            if (Place == null)
                Place = App.AppContext.CurrentMagasin;

            if (Place != null)
            {

                var pin = new Xamarin.Forms.GoogleMaps.Pin
                {
                    Position = new Position(Place.Latitude, Place.Longitude),
                    Address = Place.City,
                    Type = PinType.Place,
                    Label = Place.Name,
                    Icon = BitmapDescriptorFactory.FromBundle("icone_adresse")
                };

                // The camera move and the Pins change run on the UI thread because the map is
                // bound to them.
                ThreadHelper.InvokeOnUIThread(() =>
                {
                    var mot = CameraUpdateFactory.NewPositionZoom(
                        new Position(Place.Latitude, Place.Longitude), 14);

                    MoveCameraRequest.MoveCamera(mot);

                    Pins.Add(pin);

                }, false);

            }


            IsLoading = false;

            this.IsLoaded = true;
        }
    }
}
