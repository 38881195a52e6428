/*
 * Assembles the tutorial carousel from onboarding views and keeps a title for each slide. The
 * constructor appends the commitment onboarding slides, then the scratch-card slides when that
 * service is activated, and finally the coupon onboarding view. Moving the carousel index updates
 * Title and, on the coupon slide, starts its animation.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Bill.Data;
using Bill.Models.Services;
using Bill.Services.Statistics;
using Bill.UI.Coupons;
using Bill.UI.Jeux.Grattage;
using Bill.UI.OnBoarding;
using Xamarin.Forms;

namespace Bill.UI.Settings
{
    public class TutorialViewModel : ViewModelExtended
    {
        #region properties

        /// <summary>
        /// Keyed by slide index. Each key is CarouselItems.Count taken just before the slide is
        /// added, so keys match positions. With 3 commitment slides and 2 scratch-card slides, the
        /// coupon view gets index 5.
        /// </summary>
        private Dictionary<int, string> _titleByView;

        private const string CST_TITRE = "Tutoriels";

        private string _title;
        public string Title
        {
            get => _title;
            set => Set(() => Title, ref _title, value);
        }


        public ObservableCollection<View> CarouselItems { get; set; }

        private int _indexCarousel;
        public int IndexCarousel
        {
            get => _indexCarousel;
            set
            {
                Set(() => IndexCarousel, ref _indexCarousel, value);
                // Runs after Set whether or not the value changed, so setting 0 in the constructor
                // still applies the title. The value must be a valid index, or
                // CarouselItems[value] throws. Only the exact CouponsOnBoarding type triggers the
                // animation.
                if (_titleByView.ContainsKey(value))
                    Title = _titleByView[value];
                if (CarouselItems[value].GetType() == typeof(CouponsOnBoarding))
                {
                    ((CouponsOnBoarding)CarouselItems[value]).AnimateTutoForCaroussel();
                }
            }
        }
        #endregion

        public TutorialViewModel() : base(StatisticsInfo.Modules.None)
        {
            CarouselItems = new ObservableCollection<View>();
            _titleByView = new Dictionary<int, string>();

            var commitmentOnBoarding = new OnBoardingPresentationView();
            GetInfosFromCarouselView(commitmentOnBoarding.CarouselItems, commitmentOnBoarding.Title);

            if (ServiceDescriptor.GET_SCRATCHINGCARD.IsActivated())
            {
                // Grattage
                var scratchingCardOnBoarding = new GrattageOnBoardingView();
                GetInfosFromCarouselView(scratchingCardOnBoarding.CarouselItems, TextResources.Jeux_ListeGrattage_TitreVue);
            }

            // Bons
            var couponsOnBoarding = new CouponsOnBoarding { DisplayStartButton = false };
            GetInfosFromView(couponsOnBoarding, TextResources.Tuto_MesBons_TitreVue);

            if (CarouselItems.Count > 0)
                IndexCarousel = 0;
        }

        void GetInfosFromView(View view, string title)
        {
            // Titles read "Tutoriels - " followed by the given title, or just "Tutoriels" when the
            // title is empty.
            _titleByView.Add(CarouselItems.Count, string.IsNullOrEmpty(title) ? CST_TITRE : $"{CST_TITRE} - {title}");
            CarouselItems.Add(view);
        }

        void GetInfosFromCarouselView(IEnumerable itemsCarousel, string title)
        {
            foreach (View viewCarousel in itemsCarousel)
            {
                _titleByView.Add(CarouselItems.Count, string.IsNullOrEmpty(title) ? CST_TITRE : $"{CST_TITRE} - {title}");
                CarouselItems.Add(viewCarousel);
            }
        }
    }
}
