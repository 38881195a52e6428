/*
 * Turns typed text into address suggestions from an external geocoding API and reports the user's
 * choice through an event. Each changed input goes into a subject; throttled values reach
 * UpdateList on the UI thread, which either shows a single "Aucun résultat" placeholder for empty
 * text or starts an async fetch that replaces GeoPostalPoints. Picking a point with an Id raises
 * GeoPointSelected, and going back raises it with null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Bill.Models.CreationFid;
using Bill.Services;
using static Bill.Services.NorlavexService;
using Bill.Services.Statistics;
using Bill.Tools.Framework;
using Xamarin.Forms;

namespace Bill.UI.CreationFid
{
    public class GeopostalInputViewModel : ViewModelExtended
    {
        private readonly System.Reactive.Subjects.Subject<string> _searchSubject =
            new System.Reactive.Subjects.Subject<string>();

        private readonly IDisposable _subscription;
        private string _geoPointInput;
        private List<GeoPostalPoint> _geoPostalPoints;
        private GeoPostalPoint _selectedGeoPoint;

        public GeopostalInputViewModel() : base(StatisticsInfo.Modules.CreationFid, TrackView.None)
        {
            // Throttle emits only after 250 ms with no new input, so each pause in typing sends at
            // most one request; it fires on a timer thread, so the list is updated on the UI thread.
            _subscription = _searchSubject
                .Throttle(TimeSpan.FromMilliseconds(250))
                .Subscribe(input => ThreadHelper.InvokeOnUIThread(() => UpdateList(input)));
        }

        public string GeopointInput
        {
            get => _geoPointInput;
            set
            {
                // Set returns true only for a changed value, so re-assigning the same text sends
                // nothing to the subject.
                if (Set(() => GeopointInput, ref _geoPointInput, value))
                    _searchSubject.OnNext(value);
            }
        }

        public List<GeoPostalPoint> GeoPostalPoints
        {
            get => _geoPostalPoints;
            set
            {
                // HasGeoPostalPoints is computed from this list, so its change notification has to
                // be raised here by hand.
                if (Set(() => GeoPostalPoints, ref _geoPostalPoints, value)) RaisePropertyChanged("HasGeoPostalPoints");
            }
        }

        public GeoPostalPoint SelectedGeoPoint
        {
            get => _selectedGeoPoint;
            set
            {
                // Placeholder entries carry no Id, so they are stored as the selection but raise
                // no event.
                if (Set(() => SelectedGeoPoint, ref _selectedGeoPoint, value) && !string.IsNullOrEmpty(value?.Id))
                    GeoPointSelected?.Invoke(this, value);
            }
        }

        /// <summary>
        /// This is true as soon as any list is assigned, even one holding only the placeholder.
        /// </summary>
        public bool HasGeoPostalPoints => GeoPostalPoints != null;
        public Command BackCommand => new Command(GoBack);

        private void UpdateList(string input)
        {
            // Empty or null text shows the placeholder without calling the API.
            if (!string.IsNullOrEmpty(input))
                InputToGeoPointList(input).FireAndForget();
            else
                GeoPostalPoints = new List<GeoPostalPoint>
                {
                    new GeoPostalPoint {Label = "Aucun résultat"}
                };
        }

        private async Task InputToGeoPointList(string input)
        {
            // Loading flags are set on the UI thread, where the throttled input is handed.
            ThreadHelper.InvokeOnUIThread(() => { IsLoading = true; });
            // The input is escaped so spaces or "&" cannot break the query string.
            var geoPostalResponse =
                await DependencyService.Get<HttpService>().GetExternalApi<GeoPostalResponse>(
                    ConfigurationSettings.GEOPOSTAL_URL() + "?q=" + Uri.EscapeDataString(input) +
                    "&type=housenumber&autocomplete=1");

            ThreadHelper.InvokeOnUIThread(() =>
            {
                // A null response, a null Features list and an empty one all lead to the same
                // placeholder.
                if (geoPostalResponse?.Features == null || !geoPostalResponse.Features.Any())
                    GeoPostalPoints = new List<GeoPostalPoint>
                    {
                        new GeoPostalPoint {Label = "Aucun résultat"}
                    };
                else
                    GeoPostalPoints = geoPostalResponse.Features.Select(point => point.Properties).ToList();

                IsLoading = false;
            });
        }

        /// <summary>
        /// A null argument means the user left without choosing a point.
        /// </summary>
        public event EventHandler<GeoPostalPoint> GeoPointSelected;

        private void GoBack()
        {
            GeoPointSelected?.Invoke(this, null);
        }

        public override void OnDisappearing(bool mustPersist = false)
        {
            // Once the subscription is disposed, later typing no longer triggers any search.
            _subscription?.Dispose();
            base.OnDisappearing(mustPersist);
        }
    }
}
