/*
 * Loads and presents the list of stores (magasins) during onboarding and lets the user pick one.
 * LoadAsync fetches the list from the server, falls back to locally stored data, and keeps it in
 * _magasinsList. It then either filters that list by SearchText or, when there is no search, asks
 * for location and adds a section with the five nearest stores. UpdateMagasinList builds the
 * grouped list shown on screen. Picking a store authenticates against it, initializes the app
 * context and replaces the navigation root with the main tabs.
 */
using Bill.Core;
using Bill.Data;
using Bill.Models.Magasin;
using Bill.Services;
using static Bill.Services.NorlavexService;
using Bill.Services.Http;
using Bill.Services.Statistics;
using Bill.Tools.Framework;
using static Bill.Tools.Messages.Msg;
using Bill.UI.ModeNormal;
using Bill.UI.Magasin;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.AppCenter.Analytics;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Bill.UI.OnBoarding
{
    public class OnBoardingSelectMagasinViewModel : MagasinListSelectorViewModelBase
    {
        #region Variables

        /// <summary>
        /// Last resolved device location; it is only written inside the location lookup and used
        /// for distance ordering.
        /// </summary>
        private Location _userPosition;
        /// <summary>
        /// Cached store list; it is null until the first load and reused by later searches unless a
        /// refresh is running.
        /// </summary>
        private List<MagasinSearchResult> _magasinsList;

        #endregion

        public OnBoardingSelectMagasinViewModel() : base(StatisticsInfo.Modules.None, TrackView.None)
        {

        }

        public override Task OnAppearingAsync()
        {
            // IsLoaded is set in LoadAsync's finally block, so later appearances do not reload.
            if (!IsLoaded)
            {
                return LoadAsync();
            }

            return Task.CompletedTask;
        }

        protected override async Task LoadAsync(bool refreshing = false)
        {
            try
            {
                if (refreshing)
                {
                    // Set before the fetch check below, so a pull-to-refresh always re-downloads
                    // the list.
                    IsRefreshing = true;
                }
                else
                {
                    IsLoading = true;
                }

                if (_magasinsList == null || IsRefreshing)
                {
                    // Sends the stored CRC of the store data along with the request.
                    var crc = DependencyService.Get<LocalDataService>().GetCRCs().CRC_MAGASINS;
                    var payload = new GenericPayload() { CRC = crc };
                    var res = await DependencyService.Get<HttpService>().Post<GenericResponse<List<MagasinSearchResult>>>(ConfigurationSettings.MAGASINS_URL(), payload);
                    // A null response or null Data leaves any previously cached list in place.
                    if (res?.Data != null)
                    {
                        _magasinsList = res.Data;
                    }

                    if (_magasinsList == null)
                    {
                        // Used only when no list has ever been obtained from the server.
                        _magasinsList = DependencyService.Get<LocalDataService>().GetMagasins();
                    }
                }
                if (!string.IsNullOrEmpty(SearchText))
                {
                    List<MagasinSearchResult> filterList;
                    // Numeric searches need at least two characters; a single digit such as "7"
                    // falls through to the name search.
                    if (SearchText.Length > 1 && int.TryParse(SearchText, out int valueInt))
                    {
                        if (SearchText.Length <= 2)
                        {
                            // Exactly two digits, e.g. "75", are matched against the department
                            // code.
                            filterList = _magasinsList.Where(m => m.Departement.Contains(SearchText)).ToList();
                            UpdateMagasinList(filterList);
                            return;
                        }

                        // Three or more digits are matched against the zip code; if "750" matches
                        // no zip, the search falls back to department "75".
                        var searchZipCode = _magasinsList.Where(m => m.ZipCode.Contains(SearchText)).ToList();
                        if (searchZipCode.Count == 0)
                        {
                            filterList = _magasinsList.Where(m => m.Departement.Contains(SearchText.Substring(0, 2))).ToList();
                        }
                        else
                        {
                            filterList = searchZipCode;
                        }
                    }
                    else
                    {
                        // Case-insensitive match on the display name.
                        filterList = _magasinsList.Where(m => m.DisplayName.ToLower().Contains(SearchText.ToLower())).ToList();
                    }
                    UpdateMagasinList(filterList);
                    return;
                }   
                // With no search text, the full list is shown, possibly topped by a nearest-stores
                // section.
                var allMagasins = _magasinsList;
                ThreadHelper.InvokeOnUIThread(async () =>
                {

                    try
                    {
                        // If permission is not granted, _userPosition keeps its previous value,
                        // which is null on the first load, and the plain grouped list is shown.
                        var newStatus = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
                        if (newStatus == PermissionStatus.Granted)
                        {
                            IsLoading = true;
                            _userPosition = await Geolocation.GetLastKnownLocationAsync();
                            if (_userPosition == null)
                            {
                                // Takes a fresh low-accuracy fix with a 30-second timeout when no
                                // last-known location exists.
                                _userPosition = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Low, TimeSpan.FromSeconds(30)));
                            }
                            Logger.WriteLog($"Position Found !");
                        }
                        IsLoading = false;
                    }
                    catch (Exception ex)
                    {
                        // Location errors are swallowed, so the list still appears without the
                        // nearest section.
                        Debug.WriteLine($"Location Error { ex.Message}");
                        Logger.WriteLog($"Position not found !!!!");
                        IsLoading = false;
                    }

                    if (_userPosition != null)
                    {
                        
                        // Orders by distance from the user and keeps up to five stores; fewer if
                        // the list is shorter.
                        var list = _magasinsList.OrderBy(l => l.DistanceFromPosition(_userPosition.Latitude, _userPosition.Longitude)).Take(5).ToList();
                        var closestSection = new Group<string, MagasinSearchResult>()
                        {
                            Key = TextResources.Tuto_SelectionMagasin_Autours
                        };
                        foreach (var magasin in list)
                        {
                            // Adds new objects with DisplayDistance and Distance set, so the
                            // entries in the full list below are not changed.
                            closestSection.Add(new MagasinSearchResult
                            {
                                Name = magasin.Name,
                                Adress = magasin.Adress,
                                City = magasin.City,
                                ZipCode = magasin.ZipCode,
                                Id = magasin.Id,
                                Longitude = magasin.Longitude,
                                Latitude = magasin.Latitude,
                                DisplayDistance = true,
                                Distance = magasin.DistanceFromPosition(_userPosition.Latitude, _userPosition.Longitude)
                            });
                        }
                        var sections = new List<IGrouping<string, MagasinSearchResult>>()
                        {
                            closestSection
                        };
                        // The nearest section comes first, followed by the department groups.
                        UpdateMagasinList(allMagasins, sections);
                    }
                    else
                    {
                        UpdateMagasinList(allMagasins);
                    }
                    
                });

            }
            finally
            {

                    ThreadHelper.InvokeOnUIThread(() =>
                    {
                        // Also runs after the early returns from the search branches; only a
                        // non-refresh load marks the page as loaded and shows the tutorial
                        // message.
                        if (refreshing)
                        {
                            IsRefreshing = false;
                        }
                        else
                        {
                            IsLoading = false;
                            IsLoaded = true;
                            TutorialMessageVisible = true;
                        }
                    });

            }
        }

        /// <summary>
        /// Sorts stores by DisplayName, groups them by Departement and orders the groups by key,
        /// then appends these groups after any sections passed in. Stores in departments "13" and
        /// "06" appear as group "06" then "13".
        /// </summary>
        private void UpdateMagasinList(List<MagasinSearchResult> filterList, List<IGrouping<string, MagasinSearchResult>> initialiseGroupedList = null)
        {
            if (initialiseGroupedList == null)
            {
                initialiseGroupedList = new List<IGrouping<string, MagasinSearchResult>>();
            }

            var magasinsBySections = filterList.OrderBy(m => m.DisplayName)
                .GroupBy(m => m.Departement)
                .OrderBy(g => g.Key);

            initialiseGroupedList.AddRange(magasinsBySections);
            GroupedMagasins = initialiseGroupedList;
        }

        protected override async Task ChangeCurrentMagasin(MagasinSearchResult magasin)
        {
            // Ignores null selections and taps made while a load or authentication is in progress.
            if (magasin != null && !IsLoading)
            {
                if (IsNetworkConnected)
                {
                    try
                    {
                        IsLoading = true;
                        await AuthenticationService.Authenticate(magasin.Id, forceUpdateReferentials: true);
                        // A null result counts as success; only an explicit false throws, which
                        // the catch below turns into an error message.
                        if (App.AppContext.IsLastAuthenticationSuccess != null)
                        {
                            if (!App.AppContext.IsLastAuthenticationSuccess.Value)
                                throw new Exception("Erreur d'authentification");
                        }
                        
                        // The context is initialized before the main tabs become the root.
                        await App.AppContext.InitializeAsync();
                        NavigationService.PushRoot<MainTabControlViewModel>();
                    }
                    catch (Exception)
                    {
                        Messenger.Default.Send(new DisplayMsg(true) { Message = TextResources.Tuto_SelectionMagasin_Erreur });
                    }
                    finally
                    {

                        // Clears the busy flag on the UI thread whether authentication succeeded
                        // or failed.
                        ThreadHelper.InvokeOnUIThread(() =>
                        {
                            IsLoading = false;
                        });

                    }
                }
                else
                    Messenger.Default.Send(new DisplayMsg(true) { Message = TextResources.Tuto_Presentation_PasInternet });
            }
        }
    }
}
