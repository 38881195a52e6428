/*
 * Builds the coupon detail layout in code and returns it wrapped in a ScrollView. The layout is a
 * single nine-row Grid: an overlaid header, then title, check, action and condition rows separated
 * by thin BoxViews. Bindings without a source resolve against whatever BindingContext the returned
 * view inherits or is given. Bindings built with source: this go through the page's own
 * BindingContext instead, which is where the commands and page-level flags live. Every style,
 * color, font and converter is read once, at build time, through FindTemplateResource.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using Bill.Extensions;
using Bill.Data;
using Bill.Controls.Navigation;
using Bill.Models.Coupons;
using Bill.AttachedProperties;
using Bill.Controls;
using Bill.Controls.Buttons;
using Bill.Controls.Images;
using Bill.UI.Coupons.Styles;

namespace Bill.UI.Coupons
{
    public partial class CouponDetailsView : PageModal
    {
        /// <summary>
        /// Each call builds a fresh tree with its own NameScope and ResourceDictionary, so no
        /// element is shared between instances.
        /// </summary>
        private object LoadDataTemplate()
        {
            var resources = new ResourceDictionary();
            // Merging in CouponsStyles makes its keys the first place FindTemplateResource looks,
            // ahead of the page and the application.
            resources.MergedWith = typeof(CouponsStyles);

            var scrollView = new ScrollView();
            var nameScope = new NameScope();
            // Attaching the scope to the ScrollView lets FindByName from inside this tree locate
            // names registered below, such as StickerImage.
            NameScope.SetNameScope(scrollView, nameScope);

            // Row plan: 0 is the header, 1 is a separator, 2 holds the titles, 3 is a one-unit
            // line, 4 is the coupon check, 5 is a one-unit line, 6 holds the actions, 7 is a
            // ten-unit gap and 8 holds the conditions. The Auto rows shrink to nothing when their
            // only content is hidden.
            var grid = new Grid
            {
                Resources = resources,
                RowSpacing = 0,
                BackgroundColor = Color.White,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = 1 },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = 1 },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = 10 },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            // Banner shown when the coupon is already on the card
            var onCardBanner = new Grid
            {
                Padding = new Thickness(20, 0),
                HeightRequest = 35,
                VerticalOptions = LayoutOptions.Start,
                BackgroundColor = (Color)FindTemplateResource(resources, "SuccessColor")
            };
            // This reads the page's BindingContext, not the coupon item, so the banner follows
            // CurrentCouponIsOnCard even when the item's own flags differ.
            onCardBanner.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.CurrentCouponIsOnCard", source: this));
            onCardBanner.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                FontSize = (double)FindTemplateResource(resources, "FontSizeCaption"),
                TextColor = Color.White,
                Text = TextResources.Coupon_Detail_AjoutSucces
            });
            onCardBanner.Children.Add(new Image
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Source = "bons_detailbon_surcarte"
            });
            // The banner, photo, sticker and price block call no Grid.SetRow, so all four land in
            // row 0 and overlap there, positioned only by their margins and layout options.
            grid.Children.Add(onCardBanner);

            // Coupon photo
            var photoImage = new WebImage
            {
                Margin = new Thickness(0, 88, 0, 110),
                WidthRequest = 168,
                HeightRequest = 168,
                HorizontalOptions = LayoutOptions.Center,
                BackgroundColor = Color.White
            };
            // The same PhotoUrl feeds both the displayed image and the zoom target, so the two
            // stay in step.
            photoImage.SetBinding(ZoomImage.ZoomUrlProperty, new Binding("PhotoUrl"));
            photoImage.SetBinding(CachedImage.SourceProperty, new Binding("PhotoUrl"));
            // The photo's margins set the header height: 88 + 168 + 110 gives at least 366 units
            // for row 0, and the price block sits in the 110-unit band below the image.
            grid.Children.Add(photoImage);

            // Sticker
            var stickerImage = new WebImage
            {
                Margin = new Thickness(-20, -16),
                WidthRequest = 162,
                HeightRequest = 162,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End
            };
            ((INameScope)nameScope).RegisterName("StickerImage", stickerImage);
            // Giving StyleId the same string as the registered name lets code find the sticker
            // either through the name scope or through StyleId.
            stickerImage.StyleId = "StickerImage";
            stickerImage.SetBinding(CachedImage.SourceProperty, new Binding("UrlSticker"));
            // Thickness(-20, -16) pushes the bottom-right-aligned sticker 20 units past the right
            // edge and 16 past the bottom of row 0, so it overhangs the separator below.
            grid.Children.Add(stickerImage);

            // Prices and remaining days
            var priceBlock = new StackLayout
            {
                Padding = new Thickness(20, 0, 0, 22),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.End,
                Spacing = 0
            };
            // The whole price block stays hidden until the page's IsLoaded is true, so no empty
            // prices flash while data arrives.
            priceBlock.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsLoaded", source: this));

            var priceStack = new StackLayout { Spacing = 0 };

            var originPriceSpan = new Span { TextDecorations = TextDecorations.Strikethrough };
            originPriceSpan.SetBinding(Span.TextProperty, new Binding("OriginPrice"));

            var originPriceLabel = new Label
            {
                Margin = new Thickness(0, 0, 0, -6),
                FontSize = (double)FindTemplateResource(resources, "FontSizeBody1"),
                FontFamily = "LorlenixBeta",
                TextColor = (Color)FindTemplateResource(resources, "TormeliaCardGreyColor"),
                FormattedText = new FormattedString { Spans = { originPriceSpan } }
            };
            // The struck-through original price is hidden whenever IsTEL is true, through the
            // reversing converter. The -6 bottom margin pulls the discounted price up against it.
            originPriceLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsTEL", converter: (IValueConverter)FindTemplateResource(resources, "BoolToReversedBoolConverter")));
            priceStack.Children.Add(originPriceLabel);

            var priceControl = new PriceControl();
            priceControl.SetBinding(PriceControl.PriceProperty, new Binding("AfterReductionPrice"));
            priceStack.Children.Add(priceControl);

            priceBlock.Children.Add(priceStack);

            var remainingDaysLabel = new Label
            {
                Margin = new Thickness(0, 4, 0, 0),
                FontSize = (double)FindTemplateResource(resources, "FontSizeCaption"),
                TextColor = (Color)FindTemplateResource(resources, "TormeliaSecondaryColor")
            };
            // The remaining-days text is shown as bound, with no converter or format applied here.
            remainingDaysLabel.SetBinding(Label.TextProperty, new Binding("NumberOfDayRemainingForActivationOrValidity"));
            priceBlock.Children.Add(remainingDaysLabel);

            grid.Children.Add(priceBlock);

            var topSeparator = new BoxView
            {
                HeightRequest = 1,
                BackgroundColor = (Color)FindTemplateResource(resources, "TormeliaBackgroundColor")
            };
            Grid.SetRow(topSeparator, 1);
            // This binds to the item's IsCouponOnCard, reversed, so the separator row collapses
            // while the coupon is on the card and the green banner marks that state instead.
            topSeparator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsCouponOnCard", converter: (IValueConverter)FindTemplateResource(resources, "BoolToReversedBoolConverter")));
            grid.Children.Add(topSeparator);

            // Title lines
            var titleStack = new StackLayout
            {
                Padding = new Thickness(20),
                Spacing = 4
            };
            Grid.SetRow(titleStack, 2);

            var titleLineOne = new Label { Style = (Style)FindTemplateResource(resources, "LabelProductTitleStyle") };
            // Lines one and three hide via their own flags, while line two is always visible and
            // only switches its text source.
            titleLineOne.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsIxneliaLineOneNotEmpty"));
            titleLineOne.SetBinding(Label.TextProperty, new Binding("MagasinTitleTextLine1"));
            titleStack.Children.Add(titleLineOne);

            var titleLineTwo = new Label { Style = (Style)FindTemplateResource(resources, "LabelProductTitleStyle") };
            titleLineTwo.SetBinding(Label.TextProperty, new Binding("TitleText"));
            // Line two shows TitleText by default. While IsIxneliaLineTwoNotEmpty matches "True", the
            // setter replaces it with a binding to MagasinTitleTextLine2, and the default text
            // returns when the trigger stops matching.
            titleLineTwo.Triggers.Add(new DataTrigger(typeof(Label))
            {
                Binding = new Binding("IsIxneliaLineTwoNotEmpty"),
                Value = "True",
                Setters =
                {
                    new Setter { Property = Label.TextProperty, Value = new Binding("MagasinTitleTextLine2") }
                }
            });
            titleStack.Children.Add(titleLineTwo);

            var titleLineThree = new Label { Style = (Style)FindTemplateResource(resources, "LabelProductTitleStyle") };
            titleLineThree.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsIxneliaLineThreeNotEmpty"));
            titleLineThree.SetBinding(Label.TextProperty, new Binding("MagasinTitleTextLine3"));
            titleStack.Children.Add(titleLineThree);

            grid.Children.Add(titleStack);

            var titleSeparator = new BoxView { BackgroundColor = (Color)FindTemplateResource(resources, "TormeliaBackgroundColor") };
            Grid.SetRow(titleSeparator, 3);
            grid.Children.Add(titleSeparator);

            // Coupon check
            var checkGrid = new Grid
            {
                Padding = new Thickness(20),
                ColumnSpacing = 8,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition(),
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            Grid.SetRow(checkGrid, 4);
            // The check row appears only when IsCouponOnCardAndCanBeCheckAndNotMC18 is true;
            // otherwise the Auto row 4 takes no height.
            checkGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsCouponOnCardAndCanBeCheckAndNotMC18"));

            var checkTap = new TapGestureRecognizer();
            // The tap is on the whole checkGrid, so touching the icon, the label or the EAN all
            // run the page's CheckCouponCommand.
            checkTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.CheckCouponCommand", source: this));
            checkGrid.GestureRecognizers.Add(checkTap);

            // No column is set, so the icon takes column 0 (Auto). The label fills the star
            // column, and the EAN sits in the right Auto column.
            checkGrid.Children.Add(new Image { Source = "bons_detailbon_verification" });

            var checkLabel = new Label
            {
                Margin = new Thickness(0, 8, 0, 0),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)FindTemplateResource(resources, "LabelEanStyle"),
                FontFamily = (string)FindTemplateResource(resources, "SemiBoldFont"),
                Text = TextResources.Coupon_Detail_Verifier
            };
            Grid.SetColumn(checkLabel, 1);
            checkGrid.Children.Add(checkLabel);

            var eanLabel = new Label
            {
                Margin = new Thickness(0, 8, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)FindTemplateResource(resources, "LabelEanStyle")
            };
            Grid.SetColumn(eanLabel, 2);
            eanLabel.SetBinding(Label.TextProperty, new Binding("EanToShow"));
            checkGrid.Children.Add(eanLabel);

            grid.Children.Add(checkGrid);

            var checkSeparator = new BoxView { BackgroundColor = (Color)FindTemplateResource(resources, "TormeliaBackgroundColor") };
            Grid.SetRow(checkSeparator, 5);
            grid.Children.Add(checkSeparator);

            // Add to card
            var addToCardButton = new Button
            {
                Margin = new Thickness(46, 20),
                Style = (Style)FindTemplateResource(resources, "ActionButton")
            };
            Grid.SetRow(addToCardButton, 6);
            // Row 6 is shared with memoGrid. The button is bound to the reverse of IsCouponOnCard,
            // memoGrid to IsCouponOnCardAndGotEan, and when neither shows the Auto row collapses.
            addToCardButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsCouponOnCard", converter: (IValueConverter)FindTemplateResource(resources, "BoolToReversedBoolConverter")));
            addToCardButton.Text = TextResources.Coupon_Cellule_Ajouter;
            addToCardButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.AddToCardCommand", source: this));
            // The trigger only replaces the style with InactiveActionButton while the page's
            // CanAdd matches "False". The command binding stays attached whatever the trigger
            // does.
            addToCardButton.Triggers.Add(new DataTrigger(typeof(Button))
            {
                Binding = new Binding("BindingContext.CanAdd", source: this),
                Value = "False",
                Setters =
                {
                    new Setter { Property = VisualElement.StyleProperty, Value = FindTemplateResource(resources, "InactiveActionButton") }
                }
            });
            grid.Children.Add(addToCardButton);

            // Memo list
            var memoGrid = new Grid
            {
                Padding = new Thickness(18),
                ColumnSpacing = 6,
                ColumnDefinitions =
                {
                    new ColumnDefinition(),
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            Grid.SetRow(memoGrid, 6);
            // memoGrid toggles between two states on AddedToMemo. Before the coupon is added, one
            // wide button spans both columns. After it is added, a confirmation sits in column 0
            // and a go-to-list button in column 1.
            memoGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsCouponOnCardAndGotEan"));

            var addToMemoButton = new TextImageButton
            {
                WidthRequest = 250,
                HorizontalOptions = LayoutOptions.Center,
                FontSize = (double)FindTemplateResource(resources, "FontSizeSubtitle1"),
                FontFamily = (string)FindTemplateResource(resources, "SemiBoldFont")
            };
            Grid.SetColumnSpan(addToMemoButton, 2);
            addToMemoButton.SetValue(TextImageButton.ImageSourceProperty, "bons_mesbons_listememo");
            // Hidden through the reversing converter once AddedToMemo is true, which is the same
            // moment memoOkStack and goToMemoButton appear.
            addToMemoButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("AddedToMemo", converter: (IValueConverter)FindTemplateResource(resources, "BoolToReversedBoolConverter")));
            addToMemoButton.SetValue(TextImageButton.TextProperty, TextResources.Coupon_Cellule_AjouterMemo);
            // The command comes from the page's BindingContext, while AddedToMemo comes from the
            // item. The view model must update the item for the two states to swap.
            addToMemoButton.SetBinding(TextImageButton.CommandProperty, new Binding("BindingContext.AddCouponToMemoCommand", source: this));
            memoGrid.Children.Add(addToMemoButton);

            var memoOkStack = new StackLayout
            {
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.Start,
                Orientation = StackOrientation.Horizontal
            };
            memoOkStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("AddedToMemo"));
            memoOkStack.Children.Add(new Image
            {
                WidthRequest = 18,
                HeightRequest = 18,
                VerticalOptions = LayoutOptions.Center,
                Source = "bons_mesbons_danslistememo"
            });
            memoOkStack.Children.Add(new Label
            {
                VerticalOptions = LayoutOptions.Center,
                FontSize = (double)FindTemplateResource(resources, "FontSizeSubtitle2"),
                FontFamily = (string)FindTemplateResource(resources, "SemiBoldFont"),
                TextColor = (Color)FindTemplateResource(resources, "SuccessColor"),
                Text = TextResources.Coupon_Cellule_MemoOK
            });
            memoGrid.Children.Add(memoOkStack);

            var goToMemoButton = new Button { Style = (Style)FindTemplateResource(resources, "SecondaryActionButton") };
            Grid.SetColumn(goToMemoButton, 1);
            // Shares its visibility binding with memoOkStack, so the confirmation and the link
            // always appear together.
            goToMemoButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("AddedToMemo"));
            goToMemoButton.Text = TextResources.Coupon_Detail_VoirListeMemo;
            goToMemoButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.GoToMemoCommand", source: this));
            memoGrid.Children.Add(goToMemoButton);

            grid.Children.Add(memoGrid);

            var memoSeparator = new BoxView { BackgroundColor = (Color)FindTemplateResource(resources, "TormeliaBackgroundColor") };
            // The ten-unit height of row 7 makes this a thicker band than the one-unit lines in
            // rows 3 and 5.
            Grid.SetRow(memoSeparator, 7);
            grid.Children.Add(memoSeparator);

            // Conditions
            var conditionLabel = new Label
            {
                LineHeight = (double)FindTemplateResource(resources, "LineHeightLarge"),
                Margin = new Thickness(20),
                FontSize = (double)FindTemplateResource(resources, "FontSizeBody2")
            };
            Grid.SetRow(conditionLabel, 8);
            conditionLabel.SetBinding(Label.TextProperty, new Binding("Condition"));
            grid.Children.Add(conditionLabel);

            // Only the ScrollView leaves this method, so the grid and its merged resources live as
            // long as the returned tree.
            scrollView.Content = grid;
            return scrollView;
        }

        /// <summary>
        /// Lookup order is the local dictionary, including the merged CouponsStyles, then this
        /// view's Resources, then the application's. The first hit wins, so a key defined in
        /// CouponsStyles shadows the same key higher up.
        /// </summary>
        private object FindTemplateResource(ResourceDictionary resources, string key)
        {
            object value;
            // Values are fetched once and assigned directly rather than with SetDynamicResource,
            // so later changes to any dictionary do not reach elements already built. Callers cast
            // the result with an unboxing cast, so the stored value must be exactly Color, double,
            // Style, string or IValueConverter as expected.
            if (resources.TryGetValue(key, out value))
                return value;
            // The null check guards a view whose Resources were never created. Without it the
            // lookup would fall through to the application only by throwing.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            // This is the last resort, with no TryGetValue and no fallback after it. A key missing
            // from all three dictionaries surfaces here from the ResourceDictionary indexer.
            return Application.Current.Resources[key];
        }
    }
}
