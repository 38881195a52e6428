/*
 * Builds the modal coupon page in code: a horizontal carousel over the bound coupon list, hidden
 * until loaded, stacked with a loading indicator.
 */
using Bill.Controls;
using Bill.Controls.Containers;
using Bill.Controls.Navigation;
using Bill.Data;
using CarouselView.FormsPlugin.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Coupons
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CouponDetailsView : PageModal
	{
		private PageModal CouponDetailViewInstance;

		public CouponDetailsView() : base(false, false)
		{
			InitializeComponent();
		}

		/// <summary>
		/// Swiping is disabled while OnlySeeOne is true, via the BoolToReversedBoolConverter
		/// resource.
		/// </summary>
		private void InitializeComponent()
		{
			CouponDetailViewInstance = this;
			if (StyleId == null)
			{
				StyleId = "CouponDetailViewInstance";
			}

			SetBinding(PageExtended.TitleProperty, new Binding("CouponIndexInfo", stringFormat: TextResources.Coupon_Detail_TitreVue));
			SetValue(PageModal.BackButtonIsCloseProperty, true);

			var carousel = new CarouselViewControlExtended();
			carousel.SetValue(CarouselViewControl.OrientationProperty, CarouselViewOrientation.Horizontal);
			carousel.SetBinding(CarouselViewControl.IsSwipeEnabledProperty,
				new Binding("OnlySeeOne", converter: Application.Current?.Resources["BoolToReversedBoolConverter"] as IValueConverter));
			carousel.SetBinding(CarouselViewControl.PositionProperty, new Binding("CarouselPosition"));
			carousel.SetValue(CarouselViewControlExtended.IndicatorsVisibilityProperty, CarouselViewControlExtended.CarouselIndicatorsVisibility.AlwaysHidden);
			carousel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoaded"));
			carousel.SetBinding(CarouselViewControl.ItemsSourceProperty, new Binding("CouponsList"));
			carousel.SetValue(CarouselViewControl.ItemTemplateProperty, new DataTemplate(LoadDataTemplate));

			var activityIndicator = new ActivityIndicatorView();

			var grid = new Grid();
			grid.Children.Add(carousel);
			grid.Children.Add(activityIndicator);

			Content = grid;
		}
	}
}
