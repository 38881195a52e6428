/*
 * Builds the product tab in code: a refreshable scroll view over an eleven-row bound grid, with a
 * scan button below it.
 */
using Bill.Controls;
using Bill.Controls.Buttons;
using Bill.Controls.Containers;
using Bill.Controls.Images;
using Bill.Controls.Navigation;
using Bill.Data;
using CarouselView.FormsPlugin.Abstractions;
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace Bill.UI.InfoProduit
{
	public partial class InfoProduitView : TabContentView
	{
		#region Method

		/// <summary>
		/// The audio and video views share row 6, and each one is shown by its own bound flag.
		/// </summary>
		private void InitializeComponent()
		{
			T Resource<T>(string key) => (T)Application.Current.Resources[key];

			infoProduitBasique = this;
			SetValue(TabContentView.TitleProperty, TextResources.InfoProduit_General_TitreVue);
			this.SetBinding(TabContentView.HasBackButtonProperty, "HasBackButton");

			var stackLayout = new StackLayout { Spacing = 0 };

			var refreshView = new RefreshView();
			refreshView.SetBinding(RefreshView.IsRefreshingProperty, "IsRefreshing");
			refreshView.SetBinding(RefreshView.CommandProperty, "RefreshCommand");

			var scrollView = new ScrollView();
			scrollView.SetBinding(VisualElement.IsVisibleProperty, new Binding("NoConnectionNoData", converter: Resource<IValueConverter>("BoolToReversedBoolConverter")));

			var rootGridView = new Grid();
			rootGridView.Resources.Add(new Style(typeof(Label))
			{
				Setters = { new Setter { Property = Label.FontSizeProperty, Value = Resource<object>("FontSizeBody2") } }
			});

			var rootGrid = new Grid
			{
				Margin = new Thickness(0, 0, 0, 10),
				RowSpacing = 0,
				BackgroundColor = Color.White,
				RowDefinitions =
				{
					new RowDefinition { Height = 222 },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = 1 },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = 1 },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = 10 },
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = 1 },
					new RowDefinition { Height = GridLength.Auto }
				}
			};
			rootGrid.SetBinding(VisualElement.IsVisibleProperty, "IsLoaded");

			// Photo carousel
			var carouselView = new CarouselViewControlExtended { Margin = new Thickness(0, 54, 0, 0) };
			carouselView.SetValue(CarouselViewControl.InterPageSpacingProperty, 10);
			carouselView.SetValue(CarouselViewControl.AnimateTransitionProperty, true);
			carouselView.SetBinding(CarouselViewControl.IsSwipeEnabledProperty, "EnableCarouselSwiping");
			carouselView.SetBinding(VisualElement.IsVisibleProperty, "ShowPhotoCarousel");
			carouselView.SetBinding(CarouselViewControl.ItemsSourceProperty, "InfoProduit.ProductPhotos");
			carouselView.SetValue(CarouselViewControl.ItemTemplateProperty, LoadDataTemplate());
			rootGrid.Children.Add(carouselView);

			ActivityIndicatorCarousel = new ActivityIndicator
			{
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center
			};
			rootGrid.Children.Add(ActivityIndicatorCarousel);

			// Badges
			var pastillesStackLayout = new StackLayout
			{
				Margin = new Thickness(0, 20, 20, 0),
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.Start,
				InputTransparent = true
			};
			pastillesStackLayout.SetBinding(BindableLayout.ItemsSourceProperty, "InfoProduit.Pastilles");
			BindableLayout.SetItemTemplate(pastillesStackLayout, new DataTemplate(() =>
			{
				var pastilleImage = new WebImage { HasPlaceHolderError = false };
				pastilleImage.SetBinding(CachedImage.SourceProperty, nameof(Models.InfoProduit.ProductImage.Url));
				return new Grid
				{
					Margin = new Thickness(0, 8, 0, 0),
					BackgroundColor = Color.White,
					WidthRequest = 46,
					HeightRequest = 46,
					HorizontalOptions = LayoutOptions.End,
					Children = { pastilleImage }
				};
			}));
			rootGrid.Children.Add(pastillesStackLayout);

			var discountImage = new WebImage
			{
				Margin = new Thickness(-20, -4),
				WidthRequest = 162,
				HeightRequest = 162,
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.End,
				HasPlaceHolderError = false
			};
			Grid.SetRowSpan(discountImage, 2);
			discountImage.SetBinding(CachedImage.SourceProperty, "InfoProduit.DiscountImgURL");
			rootGrid.Children.Add(discountImage);

			// Prices
			var stackLayout_MetaInformationColumn = new StackLayout
			{
				Margin = new Thickness(20, 0, 0, 25),
				Spacing = 0
			};
			Grid.SetRow(stackLayout_MetaInformationColumn, 1);

			var originPriceSpan = new Span { TextDecorations = TextDecorations.Strikethrough };
			originPriceSpan.SetBinding(Span.TextProperty, "InfoProduit.OriginPrice");
			var priceLabel = new Label
			{
				Margin = new Thickness(0, 0, 0, -6),
				FontSize = Resource<double>("FontSizeBody1"),
				FontFamily = "EdouardBeta",
				TextColor = Resource<Color>("TormeliaCardGreyColor"),
				FormattedText = new FormattedString { Spans = { originPriceSpan } }
			};
			stackLayout_MetaInformationColumn.Children.Add(priceLabel);

			var priceControl = new PriceControl();
			priceControl.SetBinding(PriceControl.PriceProperty, "InfoProduit.Price");
			stackLayout_MetaInformationColumn.Children.Add(priceControl);

			var validityLabel = new Label
			{
				Margin = new Thickness(0, 4, 0, 0),
				FontSize = Resource<double>("FontSizeCaption"),
				TextColor = Resource<Color>("TormeliaSecondaryColor")
			};
			validityLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ProductValidity", converter: Resource<IValueConverter>("LabelTextToVisibilityConverter")));
			validityLabel.SetBinding(Label.TextProperty, "ProductValidity");
			stackLayout_MetaInformationColumn.Children.Add(validityLabel);
			rootGrid.Children.Add(stackLayout_MetaInformationColumn);

			var separator = new BoxView { BackgroundColor = Resource<Color>("TormeliaBackgroundColor") };
			Grid.SetRow(separator, 2);
			rootGrid.Children.Add(separator);

			// Product details
			var stackLayout_RightColumn = new StackLayout
			{
				Padding = new Thickness(20),
				Spacing = 4
			};
			Grid.SetRow(stackLayout_RightColumn, 3);

			var productTitleLabel = new Label { Style = Resource<Style>("LabelProductTitleStyle") };
			productTitleLabel.SetBinding(Label.TextProperty, "InfoProduit.Libelle");
			stackLayout_RightColumn.Children.Add(productTitleLabel);

			var productEanLabel = new Label
			{
				Margin = new Thickness(0, 6, 0, 0),
				FontSize = Resource<double>("FontSizeBody2")
			};
			productEanLabel.SetBinding(VisualElement.IsVisibleProperty, "HasEan");
			productEanLabel.SetBinding(Label.TextProperty, "InfoProduitDetails.EanDisplay");
			stackLayout_RightColumn.Children.Add(productEanLabel);

			var stackLayout_RightColumn2 = new StackLayout { Spacing = 4 };
			stackLayout_RightColumn2.SetBinding(VisualElement.IsVisibleProperty, "HasProspectuInfos");

			var prospectusPackagingLabel = new Label { LineHeight = Resource<double>("LineHeightLarge") };
			prospectusPackagingLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("InfoProduitProspectus.ProductPackaging", converter: Resource<IValueConverter>("LabelTextToVisibilityConverter")));
			prospectusPackagingLabel.SetBinding(Label.TextProperty, "InfoProduitProspectus.ProductPackaging");
			stackLayout_RightColumn2.Children.Add(prospectusPackagingLabel);

			var prospectusDescLabel = new Label { LineHeight = Resource<double>("LineHeightLarge") };
			prospectusDescLabel.SetBinding(VisualElement.IsVisibleProperty, "IsProductDescVisible");
			prospectusDescLabel.SetBinding(Label.TextProperty, "InfoProduitProspectus.ProductDesc");
			stackLayout_RightColumn2.Children.Add(prospectusDescLabel);

			var prospectusOriginLabel = new Label();
			prospectusOriginLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("InfoProduitProspectus.ProductOrigin", converter: Resource<IValueConverter>("LabelTextToVisibilityConverter")));
			prospectusOriginLabel.SetBinding(Label.TextProperty, "InfoProduitProspectus.ProductOrigin");
			stackLayout_RightColumn2.Children.Add(prospectusOriginLabel);

			stackLayout_RightColumn.Children.Add(stackLayout_RightColumn2);
			rootGrid.Children.Add(stackLayout_RightColumn);

			var boxView_BottonMemo = new BoxView { BackgroundColor = Resource<Color>("TormeliaBackgroundColor") };
			Grid.SetRow(boxView_BottonMemo, 4);
			rootGrid.Children.Add(boxView_BottonMemo);

			// Memo section
			var gridMemoSection = new Grid
			{
				Padding = new Thickness(18),
				ColumnSpacing = 6,
				ColumnDefinitions =
				{
					new ColumnDefinition(),
					new ColumnDefinition { Width = GridLength.Auto }
				}
			};
			Grid.SetRow(gridMemoSection, 5);

			var addProductToMemoBtn = new TextImageButton
			{
				WidthRequest = 250,
				HorizontalOptions = LayoutOptions.Center,
				FontSize = Resource<double>("FontSizeSubtitle1"),
				FontFamily = Resource<string>("SemiBoldFont")
			};
			Grid.SetColumnSpan(addProductToMemoBtn, 2);
			addProductToMemoBtn.SetValue(TextImageButton.ImageSourceProperty, "bons_mesbons_listememo");
			addProductToMemoBtn.SetBinding(VisualElement.IsVisibleProperty, new Binding("AddedToMemo", converter: Resource<IValueConverter>("BoolToReversedBoolConverter")));
			addProductToMemoBtn.SetValue(TextImageButton.TextProperty, TextResources.InfoProduit_General_AjouterMemo);
			addProductToMemoBtn.SetBinding(TextImageButton.CommandProperty, "AddProductToMemoCommand");
			gridMemoSection.Children.Add(addProductToMemoBtn);

			var isInMemoStackLayout = new StackLayout
			{
				HeightRequest = 50,
				HorizontalOptions = LayoutOptions.Start,
				Orientation = StackOrientation.Horizontal
			};
			isInMemoStackLayout.SetBinding(VisualElement.IsVisibleProperty, "AddedToMemo");

			var isInMemoImage = new Image
			{
				WidthRequest = 18,
				HeightRequest = 18,
				VerticalOptions = LayoutOptions.Center,
				Source = "bons_mesbons_danslistememo"
			};
			isInMemoStackLayout.Children.Add(isInMemoImage);

			var isInMemoLabel = new Label
			{
				VerticalOptions = LayoutOptions.Center,
				FontSize = Resource<double>("FontSizeSubtitle2"),
				FontFamily = Resource<string>("SemiBoldFont"),
				TextColor = Resource<Color>("SuccessColor"),
				Text = TextResources.InfoProduit_General_MemoOK
			};
			isInMemoStackLayout.Children.Add(isInMemoLabel);
			gridMemoSection.Children.Add(isInMemoStackLayout);

			var goToMemoListBtn = new Button
			{
				Style = Resource<Style>("SecondaryActionButton"),
				Text = TextResources.InfoProduit_General_VoirListeMemo
			};
			Grid.SetColumn(goToMemoListBtn, 1);
			goToMemoListBtn.SetBinding(VisualElement.IsVisibleProperty, "AddedToMemo");
			goToMemoListBtn.SetBinding(Button.CommandProperty, "GoToMemoCommand");
			gridMemoSection.Children.Add(goToMemoListBtn);
			rootGrid.Children.Add(gridMemoSection);

			// Media
			InfoProduitAudioView = new InfoProduitAudioView();
			Grid.SetRow(InfoProduitAudioView, 6);
			InfoProduitAudioView.SetBinding(VisualElement.IsVisibleProperty, "HasAudioContent");
			rootGrid.Children.Add(InfoProduitAudioView);

			var infoProduitVideoView = new InfoProduitVideoView();
			Grid.SetRow(infoProduitVideoView, 6);
			infoProduitVideoView.SetBinding(VisualElement.IsVisibleProperty, "HasVideoContent");
			rootGrid.Children.Add(infoProduitVideoView);

			var boxView_BottomRightSeparator = new BoxView { BackgroundColor = Resource<Color>("TormeliaBackgroundColor") };
			Grid.SetRow(boxView_BottomRightSeparator, 7);
			boxView_BottomRightSeparator.SetBinding(VisualElement.IsVisibleProperty, "HasProspectuInfos");
			rootGrid.Children.Add(boxView_BottomRightSeparator);

			// Catalog
			var prospectusGridLayout = new Grid
			{
				Padding = new Thickness(20, 30, 20, 15),
				ColumnSpacing = 22,
				ColumnDefinitions =
				{
					new ColumnDefinition { Width = GridLength.Auto },
					new ColumnDefinition()
				}
			};
			Grid.SetRow(prospectusGridLayout, 8);
			prospectusGridLayout.SetBinding(VisualElement.IsVisibleProperty, "HasProspectuInfos");

			var image_CatalogPreview = new Image
			{
				HeightRequest = 82,
				VerticalOptions = LayoutOptions.Center
			};
			image_CatalogPreview.SetBinding(Image.SourceProperty, "InfoProduitProspectus.CatalogCoverURL");
			prospectusGridLayout.Children.Add(image_CatalogPreview);

			var stackLayout_CatalogMetaInformations = new StackLayout
			{
				VerticalOptions = LayoutOptions.Center,
				Spacing = 2
			};
			Grid.SetColumn(stackLayout_CatalogMetaInformations, 1);

			var label_ProspectusTitle = new Label
			{
				FontFamily = Resource<string>("SemiBoldFont"),
				Text = TextResources.InfoProduit_Prospectus_VueDans
			};
			stackLayout_CatalogMetaInformations.Children.Add(label_ProspectusTitle);

			var label_ProspectusName = new Label();
			label_ProspectusName.SetBinding(Label.TextProperty, "InfoProduitProspectus.CatalogName");
			stackLayout_CatalogMetaInformations.Children.Add(label_ProspectusName);

			var label_ProspectusValidity = new Label();
			label_ProspectusValidity.SetBinding(Label.TextProperty, "InfoProduitProspectus.CatalogValidity");
			stackLayout_CatalogMetaInformations.Children.Add(label_ProspectusValidity);

			prospectusGridLayout.Children.Add(stackLayout_CatalogMetaInformations);
			rootGrid.Children.Add(prospectusGridLayout);

			var boxView_BottonCatalog = new BoxView { BackgroundColor = Resource<Color>("TormeliaBackgroundColor") };
			Grid.SetRow(boxView_BottonCatalog, 9);
			boxView_BottonCatalog.SetBinding(VisualElement.IsVisibleProperty, "IsAddProductDescVisible");
			rootGrid.Children.Add(boxView_BottonCatalog);

			// Legal notices
			var stackLayout_ComplementaryInfo = new StackLayout
			{
				Margin = new Thickness(20, 24),
				Spacing = 20
			};
			Grid.SetRow(stackLayout_ComplementaryInfo, 10);
			stackLayout_ComplementaryInfo.SetBinding(VisualElement.IsVisibleProperty, "IsAddProductDescVisible");

			var label_ComplementaryInfo = new Label
			{
				HorizontalOptions = LayoutOptions.Start,
				Text = TextResources.InfoProduit_MentionsLegales_Titre
			};
			stackLayout_ComplementaryInfo.Children.Add(label_ComplementaryInfo);

			var label_AddProductDesc = new Label
			{
				LineHeight = Resource<double>("LineHeightLarge"),
				HorizontalOptions = LayoutOptions.Start
			};
			label_AddProductDesc.SetBinding(Label.TextProperty, "InfoProduitProspectus.AddProductDesc");
			stackLayout_ComplementaryInfo.Children.Add(label_AddProductDesc);
			rootGrid.Children.Add(stackLayout_ComplementaryInfo);

			rootGridView.Children.Add(rootGrid);
			rootGridView.Children.Add(new ActivityIndicatorView());

			scrollView.Content = rootGridView;
			refreshView.Content = scrollView;
			stackLayout.Children.Add(refreshView);

			// Scan button
			var scannedProductLayer = new Grid
			{
				Padding = new Thickness(20),
				VerticalOptions = LayoutOptions.End,
				BackgroundColor = Resource<Color>("TormeliaBackgroundColor")
			};
			scannedProductLayer.SetBinding(VisualElement.IsVisibleProperty, "HasScanButton");

			var textImageButton = new TextImageButton { FontFamily = Resource<string>("SemiBoldFont") };
			textImageButton.SetValue(TextImageButton.ImageSourceProperty, "commun_illustration_scan");
			textImageButton.SetValue(TextImageButton.TextProperty, TextResources.FicheProduit_Scan_Bouton);
			textImageButton.SetBinding(TextImageButton.CommandProperty, "ReScanCommand");
			scannedProductLayer.Children.Add(textImageButton);

			stackLayout.Children.Add(scannedProductLayer);
			Content = stackLayout;
		}
        #endregion
	}
}
