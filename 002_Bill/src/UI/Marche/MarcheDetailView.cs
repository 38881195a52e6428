/*
 * Builds in code the scrolling detail layout for one market product: a category header, the
 * product image with its labels, an offer banner, descriptive texts, the price block, terms, and
 * the memo actions. Every style, font, color and converter is fetched through GetResource, which
 * prefers this view's own Resources over the application's. Most bindings are relative paths, so
 * they resolve against whatever BindingContext the returned ScrollView inherits. The memo controls
 * instead bind through MarketDetailViewInstance, so their state and commands come from that
 * object's BindingContext. Each call returns a new, unshared control tree.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using FFImageLoading.Forms;

using Bill.Controls;
using Bill.Controls.Buttons;
using Bill.Controls.Images;
using Bill.Controls.Navigation;
using Bill.Data;


namespace Bill.UI.Marche
{
    public partial class MarcheDetailView : TabContentView
    {
        #region Product template

        /// <summary>
        /// Looks the key up in this view's Resources first, then falls back to the application
        /// dictionary. That fallback uses the indexer, so a key found in neither place throws
        /// instead of returning null. Callers cast the result directly, so a value of the wrong
        /// type throws InvalidCastException; for example, a font size must be stored as a double to
        /// unbox as (double).
        /// </summary>
        private object GetResource(string key)
        {
            // Resources can be null when the view declares no local dictionary, so the null check
            // must come before TryGetValue.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Adds sections to one vertical StackLayout with zero spacing, so the gaps between
        /// sections come only from each child's margins and padding.
        /// </summary>
        private ScrollView CreateProductDetailView()
        {
            var scrollView = new ScrollView
            {
                BackgroundColor = (Color)GetResource("TormeliaBackgroundColor")
            };

            var mainLayout = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = Color.White
            };

            // Category header
            var headerGrid = new Grid
            {
                HeightRequest = 80,
                VerticalOptions = LayoutOptions.Start,
                BackgroundColor = (Color)GetResource("MarketPrimaryColor")
            };

            // The header Grid has no row or column definitions, so the icon, the category label
            // and the logo all share cell 0,0. They are kept apart only by their Start, default
            // and End horizontal options.
            var categoryIcon = new WebImage
            {
                Margin = new Thickness(20, 0, 0, 0),
                WidthRequest = 30,
                HeightRequest = 30,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            // WebImage is bound through CachedImage.SourceProperty, so it is used as a
            // CachedImage, and the binding feeds it the CategoryIcon property of the context.
            categoryIcon.SetBinding(CachedImage.SourceProperty, "CategoryIcon");
            headerGrid.Children.Add(categoryIcon);

            var categoryLabel = new Label
            {
                Style = (Style)GetResource("lblCategoryName")
            };
            categoryLabel.SetBinding(Label.TextProperty, "Category");
            headerGrid.Children.Add(categoryLabel);

            // The logo is a fixed bundled image name, not a binding, so it is the same for every
            // product.
            var headerLogo = new Image
            {
                Margin = new Thickness(0, 10, 20, 10),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Source = "logo_chef_metier"
            };
            headerGrid.Children.Add(headerLogo);
            mainLayout.Children.Add(headerGrid);

            // Product image and labels
            var imageGrid = new Grid
            {
                HeightRequest = 266
            };

            // AspectFit scales the whole image to fit inside the 188 by 188 frame without
            // cropping.
            var productImage = new WebImage
            {
                Aspect = Aspect.AspectFit
            };
            productImage.SetBinding(CachedImage.SourceProperty, "ImgURL");

            var imageFrame = new Frame
            {
                Padding = new Thickness(0),
                WidthRequest = 188,
                HeightRequest = 188,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 6,
                HasShadow = false,
                Content = productImage
            };
            imageGrid.Children.Add(imageFrame);

            // Shares the single cell of imageGrid with the centered frame. Because it is aligned
            // End and Start with a right margin of 30, it overlays the top-right area above the
            // image.
            var labelsLayout = new StackLayout
            {
                Margin = new Thickness(0, 20, 30, 0),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start
            };
            // Each entry of the Labels collection gets its own view. BindableLayout calls
            // CreateLabelItemView once per entry and gives that view the entry as its
            // BindingContext.
            labelsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "Labels");
            BindableLayout.SetItemTemplate(labelsLayout, new DataTemplate(CreateLabelItemView));
            imageGrid.Children.Add(labelsLayout);
            mainLayout.Children.Add(imageGrid);

            // Special offer banner
            var offerGrid = new Grid();
            // The whole banner is shown or hidden from the SpecialOffer value through the
            // ValueToBoolConverter resource, and the same property also supplies the banner text.
            offerGrid.SetBinding(IsVisibleProperty, new Binding("SpecialOffer", converter: (IValueConverter)GetResource("ValueToBoolConverter")));

            var offerBackground = new BoxView
            {
                HeightRequest = 45,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = (Color)GetResource("MarketPrimaryColor")
            };
            offerGrid.Children.Add(offerBackground);

            // The logo requests a height of 80 while the colored strip is 45. Because both sit in
            // the same cell, the logo rises above and below the strip.
            var offerLogo = new Image
            {
                Margin = new Thickness(0, 0, 20, 0),
                HeightRequest = 80,
                HorizontalOptions = LayoutOptions.End,
                Source = "logo_chef_metier"
            };
            offerGrid.Children.Add(offerLogo);

            var offerLabel = new Label
            {
                Margin = new Thickness(20, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = (double)GetResource("FontSizeSubtitle1"),
                FontFamily = (string)GetResource("SemiBoldFont")
            };
            offerLabel.SetBinding(Label.TextProperty, "SpecialOffer");
            offerGrid.Children.Add(offerLabel);
            mainLayout.Children.Add(offerGrid);

            // Product texts
            var text1Label = new Label
            {
                Margin = new Thickness(20, 10, 20, 4),
                VerticalOptions = LayoutOptions.Center,
                FontFamily = (string)GetResource("SemiBoldFont"),
                FontSize = (double)GetResource("FontSizeSubtitle1"),
                LineBreakMode = LineBreakMode.WordWrap
            };
            // The CaseConverter resource receives "u" as its parameter, and it converts Text1
            // before display.
            text1Label.SetBinding(Label.TextProperty, new Binding("Text1", converter: (IValueConverter)GetResource("CaseConverter"), converterParameter: "u"));
            mainLayout.Children.Add(text1Label);

            var text2Label = new Label
            {
                Margin = new Thickness(20, 0),
                VerticalOptions = LayoutOptions.Center,
                FontSize = (double)GetResource("FontSizeSubtitle1"),
                LineBreakMode = LineBreakMode.WordWrap
            };
            // Text2 drives both visibility and text, so the label is shown or hidden together with
            // its content.
            text2Label.SetBinding(IsVisibleProperty, new Binding("Text2", converter: (IValueConverter)GetResource("ValueToBoolConverter")));
            text2Label.SetBinding(Label.TextProperty, "Text2");
            mainLayout.Children.Add(text2Label);

            // Price block
            var priceGrid = new Grid
            {
                Margin = new Thickness(20, 0)
            };

            // Overlays the top-right corner of the price block, which sits in the same grid cell.
            // The negative top and right margins of 10 push the 120 by 120 image past the grid's
            // edges.
            var discountImage = new WebImage
            {
                Margin = new Thickness(0, -10, -10, 0),
                WidthRequest = 120,
                HeightRequest = 120,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                Aspect = Aspect.AspectFit
            };
            discountImage.SetBinding(CachedImage.SourceProperty, "DiscountImgURL");
            // This is set after the binding and applies to this image only. The header and product
            // images keep their default setting.
            discountImage.HasPlaceHolderError = false;
            priceGrid.Children.Add(discountImage);

            var priceLayout = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Vertical
            };

            var priceRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };

            // PriceControl receives the raw Price value. Its formatting belongs to the control,
            // and the unit text from TypePrice is placed beside it on the same row.
            var priceControl = new PriceControl();
            priceControl.SetBinding(PriceControl.PriceProperty, "Price");
            priceRow.Children.Add(priceControl);

            var typePriceLabel = new Label
            {
                Margin = new Thickness(0, 0, 0, 4),
                VerticalOptions = LayoutOptions.End,
                FontSize = (double)GetResource("FontSizeCaption"),
                TextColor = (Color)GetResource("TormeliaPrimaryColor")
            };
            typePriceLabel.SetBinding(Label.TextProperty, "TypePrice");
            priceRow.Children.Add(typePriceLabel);
            priceLayout.Children.Add(priceRow);

            // The bottom margin of -4 pulls the next element up by 4 units, which tightens the gap
            // under the struck price.
            var strikedPriceLabel = new Label
            {
                Margin = new Thickness(0, 4, 0, -4),
                VerticalTextAlignment = TextAlignment.End,
                FontSize = (double)GetResource("FontSizeCaption"),
                TextColor = (Color)GetResource("TormeliaDisabledColor"),
                LineBreakMode = LineBreakMode.TailTruncation
            };
            strikedPriceLabel.SetBinding(IsVisibleProperty, new Binding("StrikedPrice", converter: (IValueConverter)GetResource("ValueToBoolConverter")));
            // The localized resource string is the format string, and StrikedPrice is substituted
            // into it when the label text is produced.
            strikedPriceLabel.SetBinding(Label.TextProperty, new Binding("StrikedPrice", stringFormat: TextResources.Marche_Selection_AuLieuDe));
            priceLayout.Children.Add(strikedPriceLabel);

            // The explicit FontSize is assigned after Style in the initializer, so it wins over
            // any size the lblOrigin style sets.
            var originLabel = new Label
            {
                Margin = new Thickness(0, 10, 10, 20),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)GetResource("lblOrigin"),
                FontSize = (double)GetResource("FontSizeH7"),
                LineBreakMode = LineBreakMode.WordWrap
            };
            originLabel.SetBinding(IsVisibleProperty, new Binding("PlaceofOrigin", converter: (IValueConverter)GetResource("ValueToBoolConverter")));
            originLabel.SetBinding(Label.TextProperty, "PlaceofOrigin");
            priceLayout.Children.Add(originLabel);

            priceGrid.Children.Add(priceLayout);
            mainLayout.Children.Add(priceGrid);

            // Separators are 1-unit BoxViews colored like the page background, so they show as
            // thin lines on the white layout.
            var topSeparator = new BoxView
            {
                Margin = new Thickness(0, 0, 0, 20),
                HeightRequest = 1,
                BackgroundColor = (Color)GetResource("TormeliaBackgroundColor")
            };
            mainLayout.Children.Add(topSeparator);

            // Terms
            var legalTermsLabel = new Label
            {
                LineHeight = (double)GetResource("LineHeightLarge"),
                Margin = new Thickness(20, 0, 20, 6),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.WordWrap
            };
            legalTermsLabel.SetBinding(IsVisibleProperty, new Binding("LegalTerms", converter: (IValueConverter)GetResource("ValueToBoolConverter")));
            legalTermsLabel.SetBinding(Label.TextProperty, "LegalTerms");
            mainLayout.Children.Add(legalTermsLabel);

            var termsForUseLabel = new Label
            {
                LineHeight = (double)GetResource("LineHeightLarge"),
                Margin = new Thickness(20, 0, 20, 6),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            termsForUseLabel.SetBinding(IsVisibleProperty, new Binding("TermsForUse", converter: (IValueConverter)GetResource("ValueToBoolConverter")));
            termsForUseLabel.SetBinding(Label.TextProperty, "TermsForUse");
            mainLayout.Children.Add(termsForUseLabel);

            var healthTermsLabel = new Label
            {
                LineHeight = (double)GetResource("LineHeightLarge"),
                Margin = new Thickness(20, 0),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            healthTermsLabel.SetBinding(IsVisibleProperty, new Binding("HealthTerms", converter: (IValueConverter)GetResource("ValueToBoolConverter")));
            healthTermsLabel.SetBinding(Label.TextProperty, "HealthTerms");
            mainLayout.Children.Add(healthTermsLabel);

            var bottomSeparator = new BoxView
            {
                Margin = new Thickness(0, 20, 0, 0),
                HeightRequest = 1,
                BackgroundColor = (Color)GetResource("TormeliaBackgroundColor")
            };
            mainLayout.Children.Add(bottomSeparator);

            // Memo actions
            var memoGrid = new Grid
            {
                Padding = new Thickness(18),
                ColumnSpacing = 6
            };
            memoGrid.ColumnDefinitions.Add(new ColumnDefinition());
            memoGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            // This button spans both columns and is visible when AddedToMemo, converted by
            // BoolToReversedBoolConverter, allows it. The "added" layout and the list button bind
            // the same flag without that converter, so the two states swap in place.
            var addToMemoButton = new TextImageButton
            {
                WidthRequest = 250,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetColumnSpan(addToMemoButton, 2);
            addToMemoButton.FontSize = (double)GetResource("FontSizeSubtitle1");
            addToMemoButton.FontFamily = (string)GetResource("SemiBoldFont");
            // The image and text are set once with SetValue as fixed values. Only visibility and
            // the command are bound.
            addToMemoButton.SetValue(TextImageButton.ImageSourceProperty, "bons_mesbons_listememo");
            // The path starts at BindingContext because the source is MarketDetailViewInstance
            // itself. A change to that object's context therefore updates the memo controls,
            // whatever the product bound to this layout.
            addToMemoButton.SetBinding(IsVisibleProperty, new Binding("BindingContext.AddedToMemo", converter: (IValueConverter)GetResource("BoolToReversedBoolConverter"), source: MarketDetailViewInstance));
            addToMemoButton.SetValue(TextImageButton.TextProperty, TextResources.InfoProduit_General_AjouterMemo);
            // The command comes from MarketDetailViewInstance's context, not the product. The
            // product context carries no memo command, and this routes the tap to that outer
            // object.
            addToMemoButton.SetBinding(TextImageButton.CommandProperty, new Binding("BindingContext.AddProductToMemoCommand", source: MarketDetailViewInstance));
            memoGrid.Children.Add(addToMemoButton);

            // This layout has no column set, so it stays in column 0. Aligned Start with a fixed
            // height of 50, it pairs with the list button in column 1.
            var memoAddedLayout = new StackLayout
            {
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.Start,
                Orientation = StackOrientation.Horizontal
            };
            memoAddedLayout.SetBinding(IsVisibleProperty, new Binding("BindingContext.AddedToMemo", source: MarketDetailViewInstance));

            var memoAddedIcon = new Image
            {
                WidthRequest = 18,
                HeightRequest = 18,
                VerticalOptions = LayoutOptions.Center,
                Source = "bons_mesbons_danslistememo"
            };
            memoAddedLayout.Children.Add(memoAddedIcon);

            var memoAddedLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                FontSize = (double)GetResource("FontSizeSubtitle2"),
                FontFamily = (string)GetResource("SemiBoldFont"),
                TextColor = (Color)GetResource("SuccessColor"),
                Text = TextResources.InfoProduit_General_MemoOK
            };
            memoAddedLayout.Children.Add(memoAddedLabel);
            memoGrid.Children.Add(memoAddedLayout);

            // The list button goes in column 1, the auto-sized column, so its width sets how much
            // room the "added" message keeps.
            var memoListButton = new Button
            {
                Style = (Style)GetResource("SecondaryActionButton")
            };
            Grid.SetColumn(memoListButton, 1);
            memoListButton.SetBinding(IsVisibleProperty, new Binding("BindingContext.AddedToMemo", source: MarketDetailViewInstance));
            memoListButton.Text = TextResources.InfoProduit_General_VoirListeMemo;
            memoListButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.GoToMemoCommand", source: MarketDetailViewInstance));
            memoGrid.Children.Add(memoListButton);

            mainLayout.Children.Add(memoGrid);

            // The finished stack becomes the scroll view's only content. Sections taller than the
            // screen then scroll as one piece.
            scrollView.Content = mainLayout;
            return scrollView;
        }

        #endregion
    }
}
