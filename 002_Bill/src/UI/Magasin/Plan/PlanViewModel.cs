/*
 * Loads a store floor plan and places markers on it for the view. The plan is read from the cache
 * first, then fetched from the service. Only the first floor of the first plan item is used. Its
 * images are sorted from highest to lowest zoom. Landscape positions are turned into fractions of
 * the portrait plan for a "repere" marker, chosen from the view's parameters, and for the special
 * points. Both kinds of marker go into PlanItems. The zoom commands move between whole zoom
 * levels.
 */
using Bill.Controls.Containers;
using Bill.Extensions;
using Bill.Models.Magasin.Plan;
using Bill.Models.Services;
using Bill.Services;
using static Bill.Services.NorlavexService;
using Bill.Services.Statistics;
using Bill.Tools.Framework;
using Bill.ViewModels;
using PCLStorage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Bill.UI.Magasin.Plan
{
    public class PlanViewModel : ViewModelCacheAware
    {
        #region Constants

        /// <summary>
        /// Marker sizes in layout units. The repere offsets below (half width, full height) are
        /// reused by the container margins and paddings.
        /// </summary>
        private const double RepereMarkerHeight = 100d;
        private const double RepereMarkerWidth = 210d;
        private const double SpecialPointMarkerHeight = 30d;
        private const double SpecialPointMarkerWidth = 30d;
        private const double DefaultZoomLevel = 0.7f;

        /// <summary>
        /// Keys looked up in Parameters: the title of the repere to show and its landscape
        /// position.
        /// </summary>
        internal const string RepereTitleKey = "repere";
        internal const string ReperePositionXKey = "reperePositionX";
        internal const string ReperePositionYKey = "reperePositionY";

        #endregion

        /// <summary>
        /// Set only when the plan is read from the cache. A server result equal to it makes the
        /// server load return false without rebuilding the markers.
        /// </summary>
        private PlanResponse _oldPlanData;
        /// <summary>
        /// Index 0 holds the highest-zoom image because of the descending sort in LoadAsync.
        /// </summary>
        private List<string> _imageSources;
        /// <summary>
        /// Portrait dimensions are the landscape ones swapped: height comes from LandscapeWidth and
        /// width from LandscapeHeight.
        /// </summary>
        private float _planPortraitHeight;
        private float _planPortraitWidth;
        /// <summary>
        /// True when RotationCaisse is "G". It flips both fractions of every marker, which rotates
        /// them by 180 degrees.
        /// </summary>
        private bool _invertCoordinates;
        private double _zoomLevel = DefaultZoomLevel;

        #region Public properties

        public Xamarin.Forms.Command IncreaseZoomLevelCommand
            => new Xamarin.Forms.Command(IncreaseZoomLevel);

        public Xamarin.Forms.Command DecreaseZoomLevelCommand
            => new Xamarin.Forms.Command(DecreaseZoomLevel);

        public double ZoomLevel
        {
            get { return _zoomLevel; }
            set
            {
                // With IsMc18, any value of 3 or more becomes 2. For example, IncreaseZoomLevel
                // from 2 asks for 3 and gets 2, which matches the nulled highest-zoom image in
                // LoadAsync.
                var newValue = value;

                // Désactive le plan de niveau 3 pour les MC18
                if (newValue >= 3 && App.AppContext.IsMc18)
                {
                    newValue = 2;
                }

                Set(() => ZoomLevel, ref _zoomLevel, newValue);
            }
        }

        public List<string> ImageSources
        {
            get { return _imageSources; }
            set { Set(() => ImageSources, ref _imageSources, value); }
        }

        /// <summary>
        /// Holds both RepereMarker and SpecialPointMarker. Each reload removes only its own kind
        /// before adding new ones.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<IPositionableItem> PlanItems { get; set; }

        /// <summary>
        /// Equal and opposite to the paddings below. Both use the repere marker's half width and
        /// full height, the same amounts its translation shifts it by.
        /// </summary>
        public Xamarin.Forms.Thickness PlanItemsContainerExtraMargins
            => new Xamarin.Forms.Thickness(-RepereMarkerWidth/2, -RepereMarkerHeight); // Correction de l'affichage pour ne pas être collé au périférique du SVG.

        public Xamarin.Forms.Thickness PlanItemsContainerExtraPaddings
            => new Xamarin.Forms.Thickness(RepereMarkerWidth/2, RepereMarkerHeight); // Correction de l'affichage pour ne pas être collé au périférique du SVG.

        #endregion

        #region Constructor

        public PlanViewModel()
            : base(LoadingMode.LoadFromCacheThenServer, StatisticsInfo.Modules.Plans, TrackView.Plan)
        {
            PlanItems = new System.Collections.ObjectModel.ObservableCollection<IPositionableItem>();
        }

        #endregion

        #region ViewModelCacheAware implementation

        /// <summary>
        /// Reads only the cache and records the result in _oldPlanData for the later server
        /// comparison.
        /// </summary>
        public override Task<bool> LoadDataFromCache()
        {
            return LoadAsync();
        }

        /// <summary>
        /// Fetches from the service. If the result matches the cached plan, the rebuild is skipped.
        /// </summary>
        public override Task<bool> LoadDataFromServer()
        {
            return LoadAsync(true);
        }

        /// <summary>
        /// Returns false when no plan, no floor, or an unchanged server plan is found. It returns
        /// true after the images, repere and special points have been rebuilt.
        /// </summary>
        private async Task<bool> LoadAsync(bool forceServerData = false)
        {
            #region Plan

            PlanResponse planData;

            if (!forceServerData)
            {
                // Lecture du plan dans le cache
                planData = await Xamarin.Forms.DependencyService.Get<CRCCacheService>().Get<PlanResponse>(ServiceDescriptor.PLAN_MAGASIN, ViewModelCancellationToken, true);
                if (planData == null)
                    return false;

                _oldPlanData = planData;
            }
            else
            {
                // Lecture du plan dans le cache puis dans le service en fonction de la stratégie
                planData = await Xamarin.Forms.DependencyService.Get<CRCCacheService>().FetchAsync<PlanResponse>(ServiceDescriptor.PLAN_MAGASIN, ViewModelCancellationToken, forceServerData, false);
                if (planData == null || (_oldPlanData != null && _oldPlanData.IsEqualWith(planData)))
                    return false;
            }

            // Any later items or floors are ignored.
            var planFloor = planData?.Items.FirstOrDefault()?.Floors.FirstOrDefault();
            if (planFloor != null)
            {
                // Ordonne les niveaux par ordre décroissant
                var imageSources = planFloor.PlanImages
                    .OrderByDescending(plan => plan.Zoom)
                    .Select(planImage => planImage.VerticalImage)
                    .ToList();

                // Désactive le plan de niveau 3 pour les MC18
                if (App.AppContext.IsMc18)
                {
                    // After the descending sort, index 0 is the highest-zoom image. Nulling it
                    // keeps the list length and the positions of the other levels unchanged.
                    imageSources[0] = null;
                }

                ImageSources = imageSources;

                #region Calcul des dimensions du plan

                // Récupération des dimensions d'origine du premier plan
                _planPortraitHeight = planFloor.Dimensions.LandscapeWidth;
                _planPortraitWidth = planFloor.Dimensions.LandscapeHeight;

                // Récupère les indicateurs de rotation
                _invertCoordinates = planFloor.RotationCaisse == "G";

                // Définition du niveau de zoom pour avoir toute l'image à l'écran
                ZoomLevel = DefaultZoomLevel;

                #endregion

                #region Repère

                // Nettoyage de la collection pour recharger le repère même en contexte offline
                foreach (var repere in PlanItems.OfType<RepereMarker>().ToList())
                {
                    PlanItems.Remove(repere);
                }

                // Without a "repere" parameter, no repere marker is added, and the old one has
                // already been removed.
                var repereParameter = Parameters.FirstOrDefault(parameter => parameter.Key == RepereTitleKey);
                if (repereParameter != null)
                {
                    // Récupère les coordonnées du repère voulu
                    var positionXParameter = Parameters.FirstOrDefault(parameter => parameter.Key == ReperePositionXKey);
                    var positionYParameter = Parameters.FirstOrDefault(parameter => parameter.Key == ReperePositionYKey);

                    // The title is compared in lower case, so "Caisse" and "caisse" match.
                    var repere = planFloor.Categories
                        .SelectMany(c => c.Reperes)
                        .FirstOrDefault(planRepere => planRepere.Title.ToLowerInvariant() == repereParameter.Value.ToLowerInvariant());

                    if (repere != null)
                    {
                        // Conversion des coordonnées
                        var positionXLandscape = float.Parse(positionYParameter.Value);
                        var positionYLandscape = float.Parse(positionXParameter.Value);

                        // Example: reperePositionY 250 with portrait width 1000 gives X = 1 − 0.25
                        // = 0.75. reperePositionX 300 with portrait height 1500 gives Y = 0.2. If
                        // inverted, these become 0.25 and 0.8.
                        var repereMarkerX = 1 - positionXLandscape / _planPortraitWidth;
                        var repereMarkerY = positionYLandscape / _planPortraitHeight;

                        // Calcul de la position du repère si les coordonnées sont inversées
                        if (_invertCoordinates)
                        {
                            repereMarkerX = 1 - repereMarkerX;
                            repereMarkerY = 1 - repereMarkerY;
                        }

                        // The translation shifts the marker left by half its width and up by its
                        // full height, so its bottom centre sits on the point.
                        var repereMarker = new RepereMarker
                        {
                            X = repereMarkerX,
                            Y = repereMarkerY,
                            TranslationX = -RepereMarkerWidth / 2,
                            TranslationY = -RepereMarkerHeight, // Correction de l'affichage pour ne pas être collé au périférique du SVG.
                            Width = RepereMarkerWidth,
                            Height = RepereMarkerHeight,
                            Image = repere.Image,
                            Title = repere.Title
                        };

                        // The add is made through ThreadHelper.InvokeOnUIThread, so the bound
                        // collection changes on the UI thread.
                        ThreadHelper.InvokeOnUIThread(() => PlanItems.Add(repereMarker), false);
                    }
                }

                #endregion
            }
            else
            {
                return false;
            }

            #endregion
            
            // Runs last, because the special points use the plan dimensions and _invertCoordinates
            // set above.
            await UpdateSpecialLocations(forceServerData);

            return true;
        }

        #endregion

        private async Task UpdateSpecialLocations(bool forceServerData)
        {
            // Clean special values
            foreach (var specialOne in PlanItems.OfType<SpecialPointMarker>().ToList())
            {
                PlanItems.Remove(specialOne);
            }

            // Load new special points
            var specialPointsData = await Xamarin.Forms.DependencyService.Get<CRCCacheService>()
                .GetOrFetchAsync<PlanSpecialPointsResponse>(
                    ServiceDescriptor.PLAN_MAGASIN_CENTRES_INTERETS, ViewModelCancellationToken, forceServerData, false);

            // Points are grouped by Categorie and then flattened again, so the list ends up
            // ordered category by category.
            List<SpecialPointsCategory> specialPoints = specialPointsData?.Items
                .GroupBy(specialPoint => specialPoint.Categorie)
                .Select(pointGroup => new SpecialPointsCategory
                {
                    Items = pointGroup.ToList()
                }).ToList();

            // With no data or no points, the method returns after the old special markers have
            // already been removed.
            if (specialPoints?.Any() != true)
            {
                return;
            }

            var allSpeacialPoints = specialPoints.SelectMany(category => category.Items).ToList();
            
            // Ajout des points spéciaux
            foreach (var sp in allSpeacialPoints)
            {
                var spY = sp.PlanSpecialPointInfos.Position.LandscapeY;
                var spX = sp.PlanSpecialPointInfos.Position.LandscapeX;

                // Same conversion as the repere: LandscapeY over the portrait width gives X, and
                // LandscapeX over the portrait height gives Y.
                var spMarkerX = 1 - spY / _planPortraitWidth;
                var spMarkerY = spX / _planPortraitHeight;

                // Calcul de la position du point spécial si les coordonnées sont inversées
                if (_invertCoordinates)
                {
                    spMarkerX = 1 - spMarkerX;
                    spMarkerY = 1 - spMarkerY;
                }

                // Anchored by its bottom centre: shifted left 15 and up 30.
                var spMarker = new SpecialPointMarker
                {
                    X = spMarkerX,
                    Y = spMarkerY,
                    TranslationX = -SpecialPointMarkerWidth / 2,
                    TranslationY = -SpecialPointMarkerHeight,
                    Width = SpecialPointMarkerWidth,
                    Height = SpecialPointMarkerHeight,
                    Image = sp.PlanSpecialPointInfos.Image
                };

                // Inserting at index 0 puts the special points ahead of the repere marker and
                // reverses their order.
                PlanItems.Insert(0, spMarker);
            }
        }

        private void IncreaseZoomLevel()
        {
            // The cast drops the fraction first. From the default 0.7, increase gives 1 and
            // decrease gives −1, because the setter only limits the upper end on MC18.
            ZoomLevel = (int)ZoomLevel + 1;
        }

        private void DecreaseZoomLevel()
        {
            ZoomLevel = (int)ZoomLevel - 1;
        }

        /// <summary>
        /// X and Y are fractions of the plan's width and height. Zoomable is never set here, so it
        /// keeps its default of false.
        /// </summary>
        public class RepereMarker : IPositionableItem
        {
            public double X { get; set; }
            public double Y { get; set; }

            public double TranslationX { get; set; }
            public double TranslationY { get; set; }

            public double Width { get; set; }
            public double Height { get; set; }

            public string Image { get; set; }
            public bool Zoomable { get; set; }

            public string Title { get; set; }
        }

        public class SpecialPointMarker : IPositionableItem
        {
            public double X { get; set; }
            public double Y { get; set; }

            public double TranslationX { get; set; }
            public double TranslationY { get; set; }

            public double Width { get; set; }
            public double Height { get; set; }

            public string Image { get; set; }
        }
    }
}
