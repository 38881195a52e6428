/*
 * Builds the product information screen in code. A pull-to-refresh scroll holds one stack with the
 * photo carousel, prices, labels, catalogue details, memo buttons and media views. Most of these
 * bind their content or visibility to InfoProduitViewModel or to its InfoProduit,
 * InfoProduitDetails and InfoProduitProspectus objects.
 */
using Bill.Controls.Navigation;
using CarouselView.FormsPlugin.Abstractions;
using Xamarin.Forms;

namespace Bill.UI.InfoProduit
{
    public partial class InfoProduitView : TabContentView
    {
        #region Layout
        /// <summary>
        /// Builds the layout in code. The root grid stacks the no-connection view over the refresh
        /// view, so it is added last.
        /// </summary>
        private void InitializeComponent()
        {
            infoProduitBasique = this;
            SetBinding(HasBackButtonProperty, nameof(InfoProduitViewModel.HasBackButton));

            var refreshView = new RefreshView();
            refreshView.SetBinding(RefreshView.IsRefreshingProperty, nameof(InfoProduitViewModel.IsRefreshing));
            refreshView.SetBinding(RefreshView.CommandProperty, nameof(InfoProduitViewModel.RefreshCommand));

            var noConnectionView = new ContentView();
            noConnectionView.SetBinding(IsVisibleProperty, nameof(InfoProduitViewModel.NoConnectionNoData));

            var productLayout = new StackLayout();
            productLayout.SetBinding(IsVisibleProperty, nameof(InfoProduitViewModel.IsLoaded));

            var photoCarousel = new CarouselViewControl();
            photoCarousel.SetBinding(CarouselViewControl.IsSwipeEnabledProperty, nameof(InfoProduitViewModel.EnableCarouselSwiping));
            photoCarousel.SetBinding(IsVisibleProperty, nameof(InfoProduitViewModel.ShowPhotoCarousel));
            photoCarousel.SetBinding(CarouselViewControl.ItemsSourceProperty, "InfoProduit.ProductPhotos");
            photoCarousel.SetValue(CarouselViewControl.ItemTemplateProperty, LoadDataTemplate());

            ActivityIndicatorCarousel = new ActivityIndicator();

            var pastillesLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            pastillesLayout.SetBinding(BindableLayout.ItemsSourceProperty, "InfoProduit.Pastilles");

            var discountImage = new Image();
            discountImage.SetBinding(Image.SourceProperty, "InfoProduit.DiscountImgURL");

            var originPriceLabel = new Label();
            originPriceLabel.SetBinding(Label.TextProperty, "InfoProduit.OriginPrice");

            var priceLabel = new Label();
            priceLabel.SetBinding(Label.TextProperty, "InfoProduit.Price");

            var validityLabel = new Label();
            validityLabel.Triggers.Add(HideWhenNull(nameof(InfoProduitViewModel.ProductValidity)));
            validityLabel.SetBinding(Label.TextProperty, nameof(InfoProduitViewModel.ProductValidity));

            var nameLabel = new Label();
            nameLabel.SetBinding(Label.TextProperty, "InfoProduit.Libelle");

            var eanLabel = new Label();
            eanLabel.SetBinding(IsVisibleProperty, nameof(InfoProduitViewModel.HasEan));
            eanLabel.SetBinding(Label.TextProperty, "InfoProduitDetails.EanDisplay");

            var prospectusLayout = new StackLayout();
            prospectusLayout.SetBinding(IsVisibleProperty, nameof(InfoProduitViewModel.HasProspectuInfos));

            var packagingLabel = new Label();
            packagingLabel.Triggers.Add(HideWhenNull("InfoProduitProspectus.ProductPackaging"));
            packagingLabel.SetBinding(Label.TextProperty, "InfoProduitProspectus.ProductPackaging");

            var descriptionLabel = new Label();
            descriptionLabel.SetBinding(IsVisibleProperty, nameof(InfoProduitViewModel.IsProductDescVisible));
            descriptionLabel.SetBinding(Label.TextProperty, "InfoProduitProspectus.ProductDesc");

            var originLabel = new Label();
            originLabel.Triggers.Add(HideWhenNull("InfoProduitProspectus.ProductOrigin"));
            originLabel.SetBinding(Label.TextProperty, "InfoProduitProspectus.ProductOrigin");

            prospectusLayout.Children.Add(packagingLabel);
            prospectusLayout.Children.Add(descriptionLabel);
            prospectusLayout.Children.Add(originLabel);

            var addToMemoButton = new Button();
            var addedToMemoTrigger = new DataTrigger(typeof(Button))
            {
                Binding = new Binding(nameof(InfoProduitViewModel.AddedToMemo)),
                Value = true
            };
            addedToMemoTrigger.Setters.Add(new Setter { Property = IsVisibleProperty, Value = false });
            addToMemoButton.Triggers.Add(addedToMemoTrigger);
            addToMemoButton.SetBinding(Button.CommandProperty, nameof(InfoProduitViewModel.AddProductToMemoCommand));

            var memoLayout = new StackLayout();
            memoLayout.SetBinding(IsVisibleProperty, nameof(InfoProduitViewModel.AddedToMemo));

            var goToMemoButton = new Button();
            goToMemoButton.SetBinding(IsEnabledProperty, nameof(InfoProduitViewModel.AddedToMemo));
            goToMemoButton.SetBinding(Button.CommandProperty, nameof(InfoProduitViewModel.GoToMemoCommand));
            memoLayout.Children.Add(goToMemoButton);

            InfoProduitAudioView = new InfoProduitAudioView();
            InfoProduitAudioView.SetBinding(IsVisibleProperty, nameof(InfoProduitViewModel.HasAudioContent));

            var videoContainer = new ContentView();
            videoContainer.SetBinding(IsVisibleProperty, nameof(InfoProduitViewModel.HasVideoContent));

            var catalogSeparator = new BoxView { HeightRequest = 1 };
            catalogSeparator.SetBinding(IsVisibleProperty, nameof(InfoProduitViewModel.HasProspectuInfos));

            var catalogLayout = new StackLayout();
            catalogLayout.SetBinding(IsVisibleProperty, nameof(InfoProduitViewModel.HasProspectuInfos));

            var catalogCoverImage = new Image();
            catalogCoverImage.SetBinding(Image.SourceProperty, "InfoProduitProspectus.CatalogCoverURL");

            var catalogNameLabel = new Label();
            catalogNameLabel.SetBinding(Label.TextProperty, "InfoProduitProspectus.CatalogName");

            catalogLayout.Children.Add(catalogCoverImage);
            catalogLayout.Children.Add(catalogNameLabel);

            productLayout.Children.Add(photoCarousel);
            productLayout.Children.Add(ActivityIndicatorCarousel);
            productLayout.Children.Add(pastillesLayout);
            productLayout.Children.Add(discountImage);
            productLayout.Children.Add(originPriceLabel);
            productLayout.Children.Add(priceLabel);
            productLayout.Children.Add(validityLabel);
            productLayout.Children.Add(nameLabel);
            productLayout.Children.Add(eanLabel);
            productLayout.Children.Add(prospectusLayout);
            productLayout.Children.Add(addToMemoButton);
            productLayout.Children.Add(memoLayout);
            productLayout.Children.Add(InfoProduitAudioView);
            productLayout.Children.Add(videoContainer);
            productLayout.Children.Add(catalogSeparator);
            productLayout.Children.Add(catalogLayout);

            refreshView.Content = new ScrollView { Content = productLayout };

            var root = new Grid();
            root.Children.Add(refreshView);
            root.Children.Add(noConnectionView);
            Content = root;
        }

        /// <summary>
        /// Builds a trigger that hides the view while the bound value at path is null; once the
        /// value is non-null, IsVisible returns to its prior value.
        /// </summary>
        private static DataTrigger HideWhenNull(string path)
        {
            // Value null matches only a null binding result, so an empty string still leaves the
            // label visible.
            var trigger = new DataTrigger(typeof(View))
            {
                Binding = new Binding(path),
                Value = null
            };
            trigger.Setters.Add(new Setter { Property = IsVisibleProperty, Value = false });
            return trigger;
        }
        #endregion
    }
}
