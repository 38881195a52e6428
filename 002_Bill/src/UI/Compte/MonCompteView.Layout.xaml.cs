/*
 * Builds the account tab in code, showing either a registration prompt or a refreshable scroll of
 * card, barcode, vouchers and links.
 */
using Bill.AttachedProperties;
using Bill.Controls;
using Bill.Controls.Buttons;
using Bill.Controls.Containers;
using Bill.Controls.Images;
using Bill.Controls.Navigation;
using Bill.Core;
using Bill.Data;
using Lottie.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Compte
{
    public partial class MonCompteView : TabContentView
    {
        /// <summary>
        /// The converter resource must be added before the barcode binding looks it up in
        /// Resources.
        /// </summary>
        private void InitializeComponent()
        {
            Me = this;

            Title = TextResources.Compte_MonCompte_TitreVue;
            this.SetBinding(HasBackButtonProperty, new Binding(nameof(MonCompteViewModel.CanGoBack)));

            Resources.Add("CardNumberNeverEmptyConverter", new Converters.CardNumberNeverEmptyConverter());

            var incitationEncartement = new IncitationEncartementView();
            incitationEncartement.GotSetting = true;

            var accueilGrid = new Grid();
            incitationEncartement.SetBinding(IsVisibleProperty, new Binding(nameof(MonCompteViewModel.IsRegistrationNeeded)));
            accueilGrid.Children.Add(incitationEncartement);
            var accueilRefreshView = new RefreshView();
            accueilRefreshView.SetBinding(RefreshView.IsRefreshingProperty, nameof(MonCompteViewModel.IsRefreshing));
            accueilRefreshView.SetBinding(IsVisibleProperty, new Binding(nameof(MonCompteViewModel.IsRegistrationNeeded), converter: (IValueConverter)Application.Current.Resources["BoolToReversedBoolConverter"]));
            accueilRefreshView.SetBinding(RefreshView.CommandProperty, new Binding("RefreshCommand"));

            var accueilScrollView = new ScrollView();
            accueilScrollView.SetDynamicResource(BackgroundColorProperty, "TormeliaBackgroundColor");
            accueilScrollView.SetValue(AccessibilityProperty.VoiceOverProperty, "Mon compte");

            var accueilStackLayout = new StackLayout();
            accueilStackLayout.SetValue(StackLayout.SpacingProperty, 0);
            accueilStackLayout.SetValue(StackLayout.OrientationProperty, StackOrientation.Vertical);
            accueilStackLayout.SetDynamicResource(BackgroundColorProperty, "TormeliaBackgroundColor");
            var gridCarte = new Grid();
            gridCarte.SetValue(HeightRequestProperty, 128);
            gridCarte.SetDynamicResource(BackgroundColorProperty, "FidelityBackgroundCorlor");
            gridCarte.SetValue(IsClippedToBoundsProperty, true);

            var colDefTitresCarte = new ColumnDefinition();
            var colDefImageCarte = new ColumnDefinition();
            gridCarte.ColumnDefinitions.Add(colDefTitresCarte);
            gridCarte.ColumnDefinitions.Add(colDefImageCarte);

            var imageFondCarte = new Image();
            imageFondCarte.SetValue(Grid.ColumnSpanProperty, 2);
            imageFondCarte.SetValue(MarginProperty, new Thickness(0, -20, -82, -56));
            imageFondCarte.SetValue(HeightRequestProperty, 200);
            imageFondCarte.SetValue(HorizontalOptionsProperty, LayoutOptions.End);
            imageFondCarte.SetValue(VerticalOptionsProperty, LayoutOptions.End);
            imageFondCarte.SetValue(RotationProperty, 10);
            imageFondCarte.SetValue(Image.SourceProperty, "commun_carteFid_illustration");
            gridCarte.Children.Add(imageFondCarte);

            var stackTitresCarte = new StackLayout();
            stackTitresCarte.SetValue(Grid.ColumnSpanProperty, 2);
            stackTitresCarte.SetValue(PaddingProperty, new Thickness(14, 28, 100, 0));
            stackTitresCarte.SetValue(StackLayout.SpacingProperty, 0);
            var labelBienvenue = new Label();
            labelBienvenue.SetDynamicResource(Label.FontSizeProperty, "FontSizeSubtitle1");
            labelBienvenue.SetValue(Label.TextProperty, TextResources.Compte_MonCompte_Bonjour);
            stackTitresCarte.Children.Add(labelBienvenue);

            var labelNomPrenom = new Label();
            labelNomPrenom.SetDynamicResource(Label.FontSizeProperty, "FontSizeH5");
            labelNomPrenom.SetDynamicResource(Label.FontFamilyProperty, "BoldFont");
            labelNomPrenom.SetValue(Label.LineBreakModeProperty, LineBreakMode.WordWrap);
            labelNomPrenom.SetBinding(Label.TextProperty, "Compte.FirstName");
            stackTitresCarte.Children.Add(labelNomPrenom);

            gridCarte.Children.Add(stackTitresCarte);

            accueilStackLayout.Children.Add(gridCarte);

            var gridQRCode = new Grid();
            gridQRCode.SetValue(MarginProperty, new Thickness(0, 0, 0, 10));
            gridQRCode.SetValue(PaddingProperty, new Thickness(10));
            gridQRCode.SetValue(WidthRequestProperty, 355);
            gridQRCode.SetValue(HeightRequestProperty, 416);
            gridQRCode.SetDynamicResource(BackgroundColorProperty, "TormeliaSecondaryColor");
            var rowDefAlert = new RowDefinition();
            var rowDefFidelityCard = new RowDefinition { Height = GridLength.Auto };
            var rowDefQRCode = new RowDefinition();
            gridQRCode.RowDefinitions.Add(rowDefAlert);
            gridQRCode.RowDefinitions.Add(rowDefFidelityCard);
            gridQRCode.RowDefinitions.Add(rowDefQRCode);

            var imageFondQRCode = new Image();
            imageFondQRCode.SetValue(Grid.RowSpanProperty, 3);
            imageFondQRCode.SetValue(Image.AspectProperty, Aspect.Fill);
            imageFondQRCode.SetValue(Image.SourceProperty, "compte_monCompte_fondCarte");
            gridQRCode.Children.Add(imageFondQRCode);

            var stackLogoCodeBarreTormelia = new StackLayout();
            stackLogoCodeBarreTormelia.SetValue(StackLayout.SpacingProperty, 0);
            var imageQrCodeLogoTormelia = new Image();
            imageQrCodeLogoTormelia.SetValue(MarginProperty, new Thickness(0, 10));
            imageQrCodeLogoTormelia.SetValue(WidthRequestProperty, 129);
            imageQrCodeLogoTormelia.SetValue(HeightRequestProperty, 30);
            imageQrCodeLogoTormelia.SetValue(HorizontalOptionsProperty, LayoutOptions.Center);
            imageQrCodeLogoTormelia.SetValue(Image.SourceProperty, "commun_tormelia_logo");
            stackLogoCodeBarreTormelia.Children.Add(imageQrCodeLogoTormelia);

            var stackCodeBarre = new StackLayout();
            stackCodeBarre.SetValue(HorizontalOptionsProperty, LayoutOptions.Center);
            stackCodeBarre.SetValue(VerticalOptionsProperty, LayoutOptions.Start);
            stackCodeBarre.SetValue(StackLayout.SpacingProperty, 0);

            var goToFulscreenTapped = new TapGestureRecognizer();
            goToFulscreenTapped.SetBinding(TapGestureRecognizer.CommandProperty, nameof(MonCompteViewModel.GoToFullscreenCommand));
            stackCodeBarre.GestureRecognizers.Add(goToFulscreenTapped);

            var vm = App.AppContext;
            var zXingCodeView = new Grid();
            var barcodeStackLayout = new BarcodeImageView();
            barcodeStackLayout.SetValue(WidthRequestProperty, 210);
            barcodeStackLayout.SetValue(HeightRequestProperty, 110);
            barcodeStackLayout.SetValue(HorizontalOptionsProperty, LayoutOptions.Center);
            barcodeStackLayout.SetValue(VerticalOptionsProperty, LayoutOptions.Start);
            barcodeStackLayout.SetValue(ZXing.Net.Mobile.Forms.ZXingBarcodeImageView.BarcodeFormatProperty, ZXing.BarcodeFormat.EAN_13);
            barcodeStackLayout.SetBinding(ZXing.Net.Mobile.Forms.ZXingBarcodeImageView.BarcodeValueProperty, new Binding
            {
                Mode = BindingMode.OneWay,
                Source = vm,
                Path = $"{nameof(AppContext.FidelityCardNumber)}",
                Converter = (Converters.CardNumberNeverEmptyConverter)Resources["CardNumberNeverEmptyConverter"]
            });
            zXingCodeView.Children.Add(barcodeStackLayout);

            var stackChiffreCodeTormelia = new StackLayout();
            stackChiffreCodeTormelia.SetValue(WidthRequestProperty, 240);
            stackChiffreCodeTormelia.SetValue(HeightRequestProperty, 20);
            stackChiffreCodeTormelia.SetValue(HorizontalOptionsProperty, LayoutOptions.Center);
            stackChiffreCodeTormelia.SetValue(VerticalOptionsProperty, LayoutOptions.End);
            stackChiffreCodeTormelia.SetValue(StackLayout.SpacingProperty, 8);
            stackChiffreCodeTormelia.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
            stackChiffreCodeTormelia.SetValue(TranslationXProperty, 15.0);
            stackChiffreCodeTormelia.SetValue(TranslationYProperty, 10d);
            var gridChiffreCodeTormelia = new Grid();
            gridChiffreCodeTormelia.SetValue(MarginProperty, new Thickness(19, 0, 0, 0));
            gridChiffreCodeTormelia.SetValue(WidthRequestProperty, 82);
            gridChiffreCodeTormelia.SetValue(VisualElement.BackgroundColorProperty, Color.White);
            var gridTransparente = new Grid();
            gridTransparente.SetValue(WidthRequestProperty, 84);
            gridTransparente.SetValue(BackgroundColorProperty, Color.White);

            stackChiffreCodeTormelia.Children.Add(gridChiffreCodeTormelia);
            stackChiffreCodeTormelia.Children.Add(gridTransparente);
            zXingCodeView.Children.Add(stackChiffreCodeTormelia);

            stackCodeBarre.Children.Add(zXingCodeView);

            var gridPointsEUR = new StackLayout();
            gridPointsEUR.SetValue(WidthRequestProperty, 240);
            gridPointsEUR.SetValue(HeightRequestProperty, 20);
            gridPointsEUR.SetValue(HorizontalOptionsProperty, LayoutOptions.Center);
            gridPointsEUR.SetValue(VerticalOptionsProperty, LayoutOptions.Start);
            gridPointsEUR.SetValue(StackLayout.SpacingProperty, 8);
            gridPointsEUR.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
            gridPointsEUR.SetValue(TranslationXProperty, 5.0);

            var gridVuePointEuro = new Grid();
            gridVuePointEuro.SetValue(WidthRequestProperty, 19);
            gridVuePointEuro.SetValue(HorizontalOptionsProperty, LayoutOptions.Start);

            var labelResteAChargerPointCompteur = new Label();
            labelResteAChargerPointCompteur.SetValue(HorizontalOptionsProperty, LayoutOptions.Center);
            labelResteAChargerPointCompteur.SetDynamicResource(Label.FontSizeProperty, "FontSizeBody1");
            labelResteAChargerPointCompteur.SetDynamicResource(Label.FontFamilyProperty, "SemiBoldFont");
            labelResteAChargerPointCompteur.SetValue(Label.TextColorProperty, Color.Black);
            labelResteAChargerPointCompteur.SetBinding(Label.TextProperty, nameof(MonCompteViewModel.CardNumberPart1));
            gridVuePointEuro.Children.Add(labelResteAChargerPointCompteur);
            gridPointsEUR.Children.Add(gridVuePointEuro);

            var gridPointsPointCompteur = new Grid();
            gridPointsPointCompteur.SetValue(WidthRequestProperty, 90);
            gridPointsPointCompteur.SetValue(HorizontalOptionsProperty, LayoutOptions.Start);
            gridPointsPointCompteur.SetValue(BackgroundColorProperty, Color.White);
            var labelResteAChargerEUR = new Label();
            labelResteAChargerEUR.SetValue(HorizontalOptionsProperty, LayoutOptions.Start);
            labelResteAChargerEUR.SetDynamicResource(Label.FontSizeProperty, "FontSizeBody1");
            labelResteAChargerEUR.SetDynamicResource(Label.FontFamilyProperty, "SemiBoldFont");
            labelResteAChargerEUR.SetValue(Label.TextColorProperty, Color.Black);
            labelResteAChargerEUR.SetBinding(Label.TextProperty, nameof(MonCompteViewModel.CardNumberPart2));
            gridPointsPointCompteur.Children.Add(labelResteAChargerEUR);
            gridPointsEUR.Children.Add(gridPointsPointCompteur);

            var gridCentimes = new Grid();
            gridCentimes.SetValue(WidthRequestProperty, 90);
            gridCentimes.SetValue(HorizontalOptionsProperty, LayoutOptions.Start);
            gridCentimes.SetValue(BackgroundColorProperty, Color.White);
            var labelCentimes = new Label();
            labelCentimes.SetValue(HorizontalOptionsProperty, LayoutOptions.Start);
            labelCentimes.SetDynamicResource(Label.FontSizeProperty, "FontSizeBody1");
            labelCentimes.SetDynamicResource(Label.FontFamilyProperty, "SemiBoldFont");
            labelCentimes.SetValue(Label.TextColorProperty, Color.Black);
            labelCentimes.SetBinding(Label.TextProperty, "CardNumberPart3");
            gridCentimes.Children.Add(labelCentimes);
            gridPointsEUR.Children.Add(gridCentimes);

            stackCodeBarre.Children.Add(gridPointsEUR);
            stackLogoCodeBarreTormelia.Children.Add(stackCodeBarre);
            gridQRCode.Children.Add(stackLogoCodeBarreTormelia);

            var imageSeparateurTiret = new Image();
            imageSeparateurTiret.SetValue(Grid.RowProperty, 1);
            imageSeparateurTiret.SetValue(MarginProperty, new Thickness(25, 0));
            imageSeparateurTiret.SetValue(HeightRequestProperty, 1);
            imageSeparateurTiret.SetValue(VerticalOptionsProperty, LayoutOptions.Center);
            imageSeparateurTiret.SetValue(Image.AspectProperty, Aspect.Fill);
            imageSeparateurTiret.SetValue(TranslationYProperty, 8);
            imageSeparateurTiret.SetValue(Image.SourceProperty, "commun_separateur_tiret");
            gridQRCode.Children.Add(imageSeparateurTiret);

            var stackProgressionCarte = new StackLayout();
            stackProgressionCarte.SetValue(Grid.RowProperty, 2);
            stackProgressionCarte.SetValue(MarginProperty, new Thickness(40, 50, 0, 0));
            stackProgressionCarte.SetValue(StackLayout.SpacingProperty, 0);

            var labelCardProgressBarMessage = new Label();
            labelCardProgressBarMessage.SetDynamicResource(Label.FontSizeProperty, "FontSizeBody2");
            labelCardProgressBarMessage.SetDynamicResource(Label.FontFamilyProperty, "SemiBoldFont");
            labelCardProgressBarMessage.SetDynamicResource(Label.TextColorProperty, "TormeliaPrimaryColor");
            labelCardProgressBarMessage.SetValue(Label.TextProperty, TextResources.Compte_MonCompte_Solde);
            stackProgressionCarte.Children.Add(labelCardProgressBarMessage);

            var labelMontantCarte = new Label();
            labelMontantCarte.SetValue(MarginProperty, new Thickness(0, -7, 0, 0));
            labelMontantCarte.SetDynamicResource(Label.FontFamilyProperty, "PriceBoldFont");
            labelMontantCarte.SetDynamicResource(Label.FontSizeProperty, "FontSizeH2");
            labelMontantCarte.SetDynamicResource(Label.TextColorProperty, "TormeliaPrimaryColor");
            labelMontantCarte.SetBinding(Label.TextProperty, "Compte.FidelityCardAmount");
            stackProgressionCarte.Children.Add(labelMontantCarte);

            var gridPoints = new Grid();
            gridPoints.SetValue(MarginProperty, new Thickness(0, 10, 0, 0));
            gridPoints.ColumnDefinitions.Add(new ColumnDefinition());
            gridPoints.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var labelFormattedLabelAndPoints = new Label();
            labelFormattedLabelAndPoints.SetValue(VerticalOptionsProperty, LayoutOptions.Center);
            labelFormattedLabelAndPoints.SetDynamicResource(Label.FontSizeProperty, "FontSizeCaption");
            labelFormattedLabelAndPoints.SetDynamicResource(Label.FontFamilyProperty, "SemiBoldFont");
            labelFormattedLabelAndPoints.SetDynamicResource(Label.TextColorProperty, "TormeliaPrimaryColor");
            labelFormattedLabelAndPoints.SetBinding(Label.FormattedTextProperty, nameof(MonCompteViewModel.FormatedLabelAndPoints));
            gridPoints.Children.Add(labelFormattedLabelAndPoints);

            var imageFullscreen = new Image();
            imageFullscreen.SetValue(Grid.ColumnProperty, 1);
            imageFullscreen.SetValue(MarginProperty, new Thickness(0, 0, 27, 0));
            imageFullscreen.SetValue(WidthRequestProperty, 50);
            imageFullscreen.SetValue(HeightRequestProperty, 50);
            imageFullscreen.SetValue(VerticalOptionsProperty, LayoutOptions.Center);
            imageFullscreen.SetValue(Image.SourceProperty, "compte_monCompte_carteFullscreen");

            var CarteFullscreen = new TapGestureRecognizer();
            CarteFullscreen.SetBinding(TapGestureRecognizer.CommandProperty, nameof(MonCompteViewModel.GoToFullscreenCommand));

            imageFullscreen.GestureRecognizers.Add(CarteFullscreen);
            gridPoints.Children.Add(imageFullscreen);

            stackProgressionCarte.Children.Add(gridPoints);

            gridQRCode.Children.Add(stackProgressionCarte);
            accueilStackLayout.Children.Add(gridQRCode);

            var gridAddPass = new Grid();
            gridAddPass.SetValue(BackgroundColorProperty, Color.White);
            gridAddPass.SetBinding(IsVisibleProperty, new Binding(nameof(MonCompteViewModel.IsPasskitCompatibleDevice)));

            var imageAskForPassbook = new Image();
            imageAskForPassbook.SetValue(MarginProperty, new Thickness(0, 20));
            imageAskForPassbook.SetValue(WidthRequestProperty, 100);
            imageAskForPassbook.SetValue(HeightRequestProperty, 31);
            imageAskForPassbook.SetValue(HorizontalOptionsProperty, LayoutOptions.Center);
            imageAskForPassbook.SetValue(VerticalOptionsProperty, LayoutOptions.Center);
            imageAskForPassbook.SetValue(Image.SourceProperty, "Add_to_Apple_Wallet_rgb_FR.png");

            var AskForPassbookTapped = new TapGestureRecognizer();
            AskForPassbookTapped.SetBinding(TapGestureRecognizer.CommandProperty, nameof(MonCompteViewModel.AskForPassbookCommand));

            imageAskForPassbook.GestureRecognizers.Add(AskForPassbookTapped);

            gridAddPass.Children.Add(imageAskForPassbook);

            var addpassLoadingspinner = new ActivityIndicatorView();
            addpassLoadingspinner.SetValue(WidthRequestProperty, 100);
            addpassLoadingspinner.SetValue(HeightRequestProperty, 31);

            gridAddPass.Children.Add(addpassLoadingspinner);

            var boxViewBottom = new BoxView();
            boxViewBottom.SetValue(HeightRequestProperty, 1);
            boxViewBottom.SetValue(VerticalOptionsProperty, LayoutOptions.End);
            boxViewBottom.SetDynamicResource(BackgroundColorProperty, "TormeliaBackgroundColor");
            gridAddPass.Children.Add(boxViewBottom);

            accueilStackLayout.Children.Add(gridAddPass);

            var gridCuponsVouchers = new Grid();
            gridCuponsVouchers.SetValue(BackgroundColorProperty, Color.White);

            var stackCuponsVouchers = new ScrollView();
            stackCuponsVouchers.SetValue(ScrollView.OrientationProperty, ScrollOrientation.Horizontal);
            stackCuponsVouchers.SetValue(OpacityProperty, 0.0);
            stackCuponsVouchers.SetBinding(IsVisibleProperty, nameof(MonCompteViewModel.ShowVoucherList));
            stackCuponsVouchers.PropertyChanged += Handle_PropertyChanged;

            var bstackCoupons = new BindableStackLayout();
            bstackCoupons.SetValue(StackLayout.SpacingProperty, 0);
            bstackCoupons.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
            bstackCoupons.SetBinding(BindableStackLayout.ItemTappedCommandProperty, new Binding(nameof(MonCompteViewModel.GoToCouponsVoucherDetailsCommand)));
            bstackCoupons.SetBinding(BindableStackLayout.ItemsSourceProperty, new Binding(nameof(MonCompteViewModel.CouponsVoucherList)));
            bstackCoupons.ItemTemplate = new DataTemplate(CreateVoucherItem);
            bstackCoupons.ExtraLastItem = new DataTemplate(CreateVoucherLastItemAddVoucher);
            stackCuponsVouchers.Content = bstackCoupons;
            gridCuponsVouchers.Children.Add(stackCuponsVouchers);

            var boxViewCuponsVouchers = new BoxView();
            boxViewCuponsVouchers.SetValue(HeightRequestProperty, 1);
            boxViewCuponsVouchers.SetValue(VerticalOptionsProperty, LayoutOptions.End);
            boxViewCuponsVouchers.SetDynamicResource(BackgroundColorProperty, "TormeliaBackgroundColor");
            boxViewCuponsVouchers.SetBinding(IsVisibleProperty, nameof(MonCompteViewModel.ShowVoucherList));
            gridCuponsVouchers.Children.Add(boxViewCuponsVouchers);

            accueilStackLayout.Children.Add(gridCuponsVouchers);

            var infoPerso = new GenerositeView();
            infoPerso.SetValue(MarginProperty, new Thickness(0, 0, 0, 10));
            accueilStackLayout.Children.Add(infoPerso);

            var walletStackLayout = new StackLayout();
            walletStackLayout.SetValue(MarginProperty, new Thickness(0, 0, 0, 10));
            walletStackLayout.SetValue(StackLayout.SpacingProperty, 0);
            walletStackLayout.SetValue(BackgroundColorProperty, Color.White);
            walletStackLayout.SetBinding(IsVisibleProperty, nameof(MonCompteViewModel.HasAccesToWallet));

            var labelWallet = new Label();
            labelWallet.SetValue(Label.PaddingProperty, new Thickness(20, 20, 0, 20));
            labelWallet.SetValue(Label.VerticalTextAlignmentProperty, TextAlignment.Center);
            labelWallet.SetDynamicResource(Label.FontSizeProperty, "FontSizeBody1");
            labelWallet.SetDynamicResource(Label.FontFamilyProperty, "SemiBoldFont");
            labelWallet.SetDynamicResource(Label.TextColorProperty, "TormeliaPrimaryColor");
            labelWallet.SetValue(Label.TextProperty, TextResources.Compte_MonCompte_PaiementMobile);
            walletStackLayout.Children.Add(labelWallet);

            var gridWallet = new Grid();
            gridWallet.SetValue(HeightRequestProperty, 114);
            gridWallet.SetDynamicResource(BackgroundColorProperty, "TormeliaPrimaryColor");
            gridWallet.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(117) });
            gridWallet.ColumnDefinitions.Add(new ColumnDefinition());
            gridWallet.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            var gridWalletTapGestureRecognizer = new TapGestureRecognizer();
            gridWalletTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, "GoToWalletCmd");
            gridWallet.GestureRecognizers.Add(gridWalletTapGestureRecognizer);

            var frameLogoWallet = new Frame();
            frameLogoWallet.SetValue(Frame.PaddingProperty, new Thickness(0));
            frameLogoWallet.SetValue(WidthRequestProperty, 76);
            frameLogoWallet.SetValue(HeightRequestProperty, 76);
            frameLogoWallet.SetValue(HorizontalOptionsProperty, LayoutOptions.Center);
            frameLogoWallet.SetValue(VerticalOptionsProperty, LayoutOptions.Center);
            frameLogoWallet.SetValue(BackgroundColorProperty, Color.White);
            frameLogoWallet.SetValue(Frame.HasShadowProperty, false);
            frameLogoWallet.SetValue(Frame.CornerRadiusProperty, 38f);
            var imageFrameWallet = new Image();
            imageFrameWallet.SetValue(WidthRequestProperty, 70);
            imageFrameWallet.SetValue(HeightRequestProperty, 70);
            imageFrameWallet.SetValue(HorizontalOptionsProperty, LayoutOptions.Center);
            imageFrameWallet.SetValue(VerticalOptionsProperty, LayoutOptions.Center);
            imageFrameWallet.SetValue(TranslationXProperty, 10.0);
            imageFrameWallet.SetValue(TranslationYProperty, -2.0);
            imageFrameWallet.SetValue(Image.SourceProperty, "paiementmobile_accueil_portableeuro.png");
            frameLogoWallet.SetValue(ContentView.ContentProperty, imageFrameWallet);
            gridWallet.Children.Add(frameLogoWallet);

            var labelWalletForButton = new Label();
            labelWalletForButton.SetValue(Grid.ColumnProperty, 1);
            labelWalletForButton.SetValue(VerticalOptionsProperty, LayoutOptions.Center);
            labelWalletForButton.SetDynamicResource(Label.FontSizeProperty, "FontSizeSubtitle1");
            labelWalletForButton.SetValue(Label.TextColorProperty, Color.White);
            labelWalletForButton.SetValue(Label.TextProperty, TextResources.Compte_MonCompte_PaiementMobileDescription);
            gridWallet.Children.Add(labelWalletForButton);

            var chevronCTAWallet = new ImageExtended();
            chevronCTAWallet.SetValue(Grid.ColumnProperty, 2);
            chevronCTAWallet.SetValue(MarginProperty, new Thickness(10, 0, 0, 0));
            chevronCTAWallet.SetValue(WidthRequestProperty, 14);
            chevronCTAWallet.SetValue(HeightRequestProperty, 14);
            chevronCTAWallet.SetValue(HorizontalOptionsProperty, LayoutOptions.Start);
            chevronCTAWallet.SetValue(VerticalOptionsProperty, LayoutOptions.Center);
            chevronCTAWallet.SetValue(ImageExtended.TintColorProperty, Color.White);
            chevronCTAWallet.SetValue(Image.SourceProperty, "chevron_cta");
            gridWallet.Children.Add(chevronCTAWallet);

            walletStackLayout.Children.Add(gridWallet);
            accueilStackLayout.Children.Add(walletStackLayout);

            var ctaJeunesOffre = new CTALarge();
            ctaJeunesOffre.SetValue(AccessibilityProperty.VoiceOverProperty, "Accédé au club 18-25");
            ctaJeunesOffre.SetValue(CTALarge.ImageNameProperty, "infos_perso");
            ctaJeunesOffre.SetBinding(IsVisibleProperty, new Binding(nameof(MonCompteViewModel.PassJeunesAvailable)));
            ctaJeunesOffre.SetValue(CTALarge.TextProperty, TextResources.Compte_MonCompte_PassJeunes);
            ctaJeunesOffre.SetBinding(CTALarge.CommandProperty, new Binding(nameof(MonCompteViewModel.GoToPassJeunesCommand)));
            ctaJeunesOffre.SetValue(Features.FeatureFlagProperty, Features.Feature.PassJeunes);
            accueilStackLayout.Children.Add(ctaJeunesOffre);

            var ctaBudget = new CTALarge();
            ctaBudget.SetValue(AccessibilityProperty.VoiceOverProperty, "Gérer mon budget");
            ctaBudget.SetValue(CTALarge.ImageNameProperty, "compte_monCompte_monBudget");
            ctaBudget.SetValue(CTALarge.TextProperty, TextResources.Compte_MonCompte_TitreBudget);
            ctaBudget.SetBinding(CTALarge.CommandProperty, new Binding(nameof(MonCompteViewModel.GoToBudgetDashboardCommand)));
            ctaBudget.SetValue(Features.FeatureFlagProperty, Features.Feature.PRC_TDB);
            accueilStackLayout.Children.Add(ctaBudget);

            var ctaAdv = new CTALarge();
            ctaAdv.SetValue(Element.AutomationIdProperty, "GoToAdvantageTestUI");
            ctaAdv.SetValue(CTALarge.ImageNameProperty, "compte_monCompte_paiementTel");
            ctaAdv.SetValue(CTALarge.TextProperty, TextResources.Compte_MonCompte_Decagnotage);
            ctaAdv.SetBinding(CTALarge.CommandProperty, new Binding(nameof(MonCompteViewModel.GoToAdvantagesHistoryCommand)));
            accueilStackLayout.Children.Add(ctaAdv);

            var ctaTickets = new CTALarge();
            ctaTickets.SetValue(CTALarge.ImageNameProperty, "compte_monCompte_ticket");
            ctaTickets.SetBinding(IsVisibleProperty, new Binding(nameof(MonCompteViewModel.HasTicketsAndInvoices)));
            ctaTickets.SetValue(CTALarge.TextProperty, TextResources.Compte_MonCompte_TicketEtFacture);
            ctaTickets.SetBinding(CTALarge.CommandProperty, new Binding(nameof(MonCompteViewModel.GoToTicketsCommand)));
            accueilStackLayout.Children.Add(ctaTickets);

            var ctaInformation = new CTALarge();
            ctaInformation.SetValue(CTALarge.ImageNameProperty, "compte_monCompte_infoPerso");
            ctaInformation.SetValue(CTALarge.TextProperty, TextResources.Compte_MonCompte_InformationPerso);
            ctaInformation.SetBinding(CTALarge.CommandProperty, new Binding(nameof(MonCompteViewModel.ModifyPersonalDataCommand)));
            accueilStackLayout.Children.Add(ctaInformation);

            var ctaCommunication = new CTALarge();
            ctaCommunication.SetValue(AccessibilityProperty.VoiceOverProperty, "Mes préférences");
            ctaCommunication.SetValue(CTALarge.ImageNameProperty, "compte_monCompte_preference");
            ctaCommunication.SetValue(CTALarge.TextProperty, TextResources.MesCommunications_Compte_Titre);
            ctaCommunication.SetBinding(CTALarge.CommandProperty, new Binding(nameof(MonCompteViewModel.GoToCommunicationCommand)));
            accueilStackLayout.Children.Add(ctaCommunication);

            var gridSettings = new Grid();
            gridSettings.SetValue(PaddingProperty, new Thickness(62, 20));
            gridSettings.SetValue(BackgroundColorProperty, Color.White);
            var boutonSettings = new Button();
            boutonSettings.SetDynamicResource(StyleProperty, "ActionButton");
            boutonSettings.SetValue(Button.TextProperty, TextResources.Compte_MonCompte_Reglage);
            boutonSettings.SetBinding(Button.CommandProperty, new Binding(nameof(MonCompteViewModel.ShowSettingsCommand)));
            gridSettings.Children.Add(boutonSettings);
            accueilStackLayout.Children.Add(gridSettings);
            var boxViewEndScrollView = new BoxView();
            boxViewEndScrollView.SetValue(HeightRequestProperty, 20);
            accueilStackLayout.Children.Add(boxViewEndScrollView);

            accueilScrollView.Content = accueilStackLayout;

            accueilRefreshView.SetValue(ContentView.ContentProperty, accueilScrollView);
            accueilGrid.Children.Add(accueilRefreshView);

            var animLoading = new AnimationView();
            animLoading.SetValue(WidthRequestProperty, 150);
            animLoading.SetValue(HeightRequestProperty, 150);
            animLoading.SetValue(HorizontalOptionsProperty, LayoutOptions.Center);
            animLoading.SetValue(VerticalOptionsProperty, LayoutOptions.Center);
            animLoading.SetValue(AnimationView.AnimationProperty, "loading_tormelia.json");
            animLoading.SetValue(AnimationView.AutoPlayProperty, true);
            animLoading.SetValue(AnimationView.LoopProperty, true);
            animLoading.SetBinding(IsVisibleProperty, nameof(MonCompteViewModel.PaiementMobileLoading));
            accueilGrid.Children.Add(animLoading);

            Content = accueilGrid;
        }
    }
}
