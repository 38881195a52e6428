/*
 * A view model for a store map. On appearing, it centres the map within 5 km of the current store,
 * fetches the store list through the cache service and adds a pin for each named store on the UI
 * thread. Tapping a pin finds the matching store by the id held in the pin's Tag and shows the
 * information frame. The update command then switches the app's current store to the selected one
 * and navigates back once a CurrentMagasinUpdatedMsg arrives. Messenger registrations for this
 * instance are removed when the page disappears.
 */
using Bill.Models.Magasin;
using Bill.Models.Services;
using Bill.Services;
using static Bill.Services.NorlavexService;
using Bill.Services.Statistics;
using Bill.Tools.Framework;
using static Bill.Tools.Messages.Msg;
using Bill.UI;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Bill.Data;

using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace Bill.UI.Magasin
{
    public class MagasinListMapViewModel : ViewModelExtended
    {
        #region bindings infos
        private MagasinSearchResult _selectedPinMagasin;
        public MagasinSearchResult SelectedPinMagasin
        {
            get { return _selectedPinMagasin; }
            set { Set(() => SelectedPinMagasin, ref _selectedPinMagasin, value); }
        }


        /// <summary>
        /// Each read of this property returns a new command instance wrapping GoToList.
        /// </summary>
        public ICommand GoToListCommand
        {
            get
            {
                return new Xamarin.Forms.Command(GoToList);
            }
        }

        public ICommand PinClickedCommand
        {
            get
            {
                return new Xamarin.Forms.Command<PinClickedEventArgs>(OnPinClicked);
            }
        }
        public ICommand UpdateMagasinCommand
        {
            get
            {
                return new Xamarin.Forms.Command(UpdateMagasin);
            }
        }

        private bool _pinInformationFrameVisible;
        public bool PinInformationFrameVisible { get => _pinInformationFrameVisible; set { Set(() => PinInformationFrameVisible, ref _pinInformationFrameVisible, value); } }

        private ObservableCollection<Pin> _pins = new ObservableCollection<Pin>();
        public ObservableCollection<Pin> Pins { get => _pins; set { Set(() => Pins, ref _pins, value); } }
        private MapSpan _startRegion;
        public MapSpan StartRegion { get => _startRegion; set { Set(() => StartRegion, ref _startRegion, value); } }
        /// <summary>
        /// Holds the whole fetched list, including entries with no name that get no pin, so
        /// OnPinClicked can look up any tagged id.
        /// </summary>
        List<MagasinSearchResult> _listMagasin = null;

        #endregion
        public MagasinListMapViewModel() : base(StatisticsInfo.Modules.Store, TrackView.None) { }

        public override void OnAppearing()
        {
            base.OnAppearing();
            // LoadAsync runs on a thread-pool thread and is not awaited, so OnAppearing returns at
            // once; map-bound changes are marshalled through ThreadHelper.
            Task.Run(LoadAsync).ConfigureAwait(false);
        }

        public override void OnDisappearing(bool mustPersist = false)
        {
            base.OnDisappearing(mustPersist);
            Messenger.Default.Unregister(this);
        }

        private async Task LoadAsync()
        {
            IsLoading = true;
            Models.Magasin.Magasin magasin = App.AppContext.CurrentMagasin;
            ThreadHelper.InvokeOnUIThread(() =>
            {
                // The region is centred on the current store's latitude and longitude, with a 5 km
                // radius.
                StartRegion = MapSpan.FromCenterAndRadius(new Position(magasin.Latitude, magasin.Longitude), Distance.FromKilometers(5));
            });
            _listMagasin = await DependencyService.Get<CRCCacheService>().GetOrFetchAsync<List<MagasinSearchResult>>(ServiceDescriptor.LISTE_MAGASINS, ViewModelCancellationToken);
            if (_listMagasin != null)
            {
                // Entries whose Name is null or empty are skipped and get no pin.
                foreach (var magasinSearchResult in _listMagasin.Where(i => !string.IsNullOrEmpty(i.Name)))
                {
                    // Tag carries the store Id, which OnPinClicked casts back to a string to find
                    // the search result.
                    var pin = new Pin
                    {
                        Position = new Position(magasinSearchResult.Latitude, magasinSearchResult.Longitude),
                        Address = $"{magasinSearchResult.Adress} {magasinSearchResult.ZipAndCity}",
                        Type = PinType.Place,
                        Tag = magasinSearchResult.Id,
                        Label = magasinSearchResult.Name,
                        Icon = BitmapDescriptorFactory.FromBundle("icone_adresse"),
                    };
                    ThreadHelper.InvokeOnUIThread(() =>
                    {
                        Pins.Add(pin);
                    });
                }
            }
            IsLoading = false;
            IsLoaded = true;
        }

        private void OnPinClicked(PinClickedEventArgs e)
        {
            // Marking the event handled keeps the map from applying its default pin-tap behaviour.
            e.Handled = true;
            string pinId = (string)e.Pin.Tag;
            SelectedPinMagasin = _listMagasin.FirstOrDefault(i => i.Id == pinId);
            // When no store matches the tag, the frame's visibility is left as it was.
            if (SelectedPinMagasin != null)
            {
                PinInformationFrameVisible = true;
            }
        }

        private async void UpdateMagasin()
        {
            if (SelectedPinMagasin != null)
            {
                // Picking the store that is already current needs no update, only a return to the
                // tab root.
                if (App.AppContext.CurrentMagasin.Id == SelectedPinMagasin.Id)
                {
                    NavigationService.PopToRootInTabControl();
                    return;
                }
                if (!IsNetworkConnected)
                {
                    Messenger.Default.Send(new DisplayMsg(true) { Message = TextResources.Magasin_PopUp_PasInternet });
                }
                else
                {
                    IsLoading = true;
                    // The handler is registered before the update call, so a message sent while
                    // the update is running is still received. It navigates and clears IsLoading
                    // on the UI thread and stays registered until OnDisappearing.
                    Messenger.Default.Register<CurrentMagasinUpdatedMsg>(this, (MagasinUpdateMessage) =>
                    {
                        ThreadHelper.InvokeOnUIThread(() =>
                        {
                            NavigationService.PopToRootInTabControl();
                            IsLoading = false;
                        });
                    });
                    // A false result only resets the loading flag; the page and the selection stay
                    // as they are.
                    if (!await App.AppContext.UpdateMagasin(SelectedPinMagasin.Id))
                    {
                        ThreadHelper.InvokeOnUIThread(() =>
                        {
                            IsLoading = false;
                        });
                    }
                }
            }
        }

        private void GoToList()
        {
            // Leaves the map view and goes back through the tab's navigation stack.
            NavigationService.PopViewFromTabControl();
        }
    }
}
