/*
 * Builds the settings tab in code rather than XAML: a scrolling stack of sections covering the
 * fidelity card, standby, privacy status, notification toggles, support links and a developer
 * area. No logic runs here beyond layout; every value and action comes from bindings, and most
 * paths are resolved against the inherited BindingContext. InitializeComponent assembles the
 * sections in display order, and each Create…Section method composes the small factory helpers
 * further down (headers, rows, separators, link buttons, labels). Every style lookup goes through
 * FindResource, which checks the view's own Resources before the application-wide dictionary, so
 * InitializeComponent must assign Resources before any section is built.
 */
using Bill.AttachedProperties;
using Bill.Controls;
using Bill.Controls.Buttons;
using Bill.Controls.Navigation;
using Bill.Converters;
using Bill.Core;
using Bill.Data;
using Lottie.Forms;
using Xamarin.Forms;

namespace Bill.UI.Settings
{
    public partial class SettingsView : TabContentView
    {
        public SettingsView()
        {
            // The view has no XAML-generated initializer; the whole tree is built by the private
            // InitializeComponent below.
            InitializeComponent();
        }

        /// <summary>
        /// Assigning Resources first matters because FindResource searches this dictionary before
        /// the application one. Assigning a new dictionary replaces any resources the view already
        /// held.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary
            {
                { "ValueToBoolConverter", new ValueToBoolConverter() }
            };
            SetValue(TabContentView.TitleProperty, TextResources.Reglages_General_TitreVue);
            SetValue(TabContentView.HasBackButtonProperty, true);

            var mainLayout = new StackLayout
            {
                Margin = new Thickness(0, 0, 0, 40),
                Padding = new Thickness(0, 0, 0, 40),
                Spacing = 10
            };
            mainLayout.Children.Add(CreateFidelityCardSection());
            mainLayout.Children.Add(CreateStandbySection());
            mainLayout.Children.Add(CreatePrivacySection());
            mainLayout.Children.Add(CreateNotificationsSection());
            mainLayout.Children.Add(CreateSupportSection());
            mainLayout.Children.Add(CreateDevSection());

            Content = new ScrollView
            {
                BackgroundColor = FindResource<Color>("TormeliaBackgroundColor"),
                Content = mainLayout
            };
        }

        /// <summary>
        /// The whole section is shown or hidden by ShowFidelityCardSection. The card Grid has no
        /// column or row definitions, so the illustration, the text block and the deleting overlay
        /// all occupy one cell and stack in the order they are added.
        /// </summary>
        private View CreateFidelityCardSection()
        {
            var section = new StackLayout { Spacing = 0 };
            // A path-only binding resolves against the BindingContext this view inherits.
            section.SetBinding(VisualElement.IsVisibleProperty, "ShowFidelityCardSection");

            var cardGrid = new Grid
            {
                HeightRequest = 160,
                BackgroundColor = FindResource<Color>("FidelityBackgroundCorlor")
            };
            // End alignment on both axes pins the illustration to the bottom-right corner of the
            // 160-high card.
            cardGrid.Children.Add(new Image
            {
                WidthRequest = 220,
                HeightRequest = 150,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End,
                Aspect = Aspect.Fill,
                Source = "commun_carteFid_illustration"
            });

            var cardInfo = new StackLayout
            {
                Padding = new Thickness(20, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                Spacing = 7
            };
            cardInfo.Children.Add(CreateLabel(TextResources.Reglages_CarteTormelia_Titre, "FontSizeBody1", "SemiBoldFont"));
            var cardNumber = new Label { FontSize = FindResource<double>("FontSizeSubtitle1") };
            // This binding names App.AppContext as its source, so the card number ignores the
            // view's BindingContext. The resource string is used as the format string that wraps
            // the number.
            cardNumber.SetBinding(Label.TextProperty, new Binding("FidelityCardNumber", stringFormat: TextResources.Reglages_CarteTormelia_Numero, source: App.AppContext));
            cardInfo.Children.Add(cardNumber);
            cardGrid.Children.Add(cardInfo);

            // Added last to the card Grid, so it draws above the illustration and the card text.
            var deletingOverlay = new Grid
            {
                BackgroundColor = new Color(1, 1, 1, 0.2),
                AutomationId = "ActivityIndicatorView"
            };
            // The reversed converter makes the overlay hit-testable only while IsDeletingCard is
            // true, so taps on the card underneath are blocked during deletion and pass through
            // otherwise.
            deletingOverlay.SetBinding(VisualElement.InputTransparentProperty, new Binding("IsDeletingCard", converter: FindResource<IValueConverter>("BoolToReversedBoolConverter")));
            deletingOverlay.SetBinding(VisualElement.IsVisibleProperty, "IsDeletingCard");
            var loadingAnimation = new AnimationView
            {
                WidthRequest = 150,
                HeightRequest = 150,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            // Lottie animation is set to loop and autoplay, so it runs for as long as the overlay
            // is visible.
            loadingAnimation.SetValue(AnimationView.AnimationProperty, "loading_tormelia.json");
            loadingAnimation.SetValue(AnimationView.LoopProperty, true);
            loadingAnimation.SetValue(AnimationView.AutoPlayProperty, true);
            loadingAnimation.SetBinding(VisualElement.IsVisibleProperty, "IsDeletingCard");
            deletingOverlay.Children.Add(loadingAnimation);
            cardGrid.Children.Add(deletingOverlay);
            section.Children.Add(cardGrid);

            // The whole white block is the tap target, so a tap on the title, the subtitle or the
            // padding all invoke the delete command.
            var deleteCard = new StackLayout
            {
                Padding = new Thickness(15),
                Spacing = 2,
                BackgroundColor = Color.White
            };
            var deleteTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            deleteTap.SetBinding(TapGestureRecognizer.CommandProperty, "DeleteFidelityCardCmd");
            deleteCard.GestureRecognizers.Add(deleteTap);

            var deleteTitle = CreateLabel(TextResources.Reglages_CarteTormelia_Supprimer, "FontSizeBody2", "SemiBoldFont");
            deleteTitle.TextColor = Color.FromRgb(233, 27, 69);
            // This attached property sets a separate spoken text for the delete title, distinct
            // from its visible text.
            deleteTitle.SetValue(AccessibilityProperty.VoiceOverProperty, "Supprimer ma carte de ce téléphone");
            deleteCard.Children.Add(deleteTitle);

            var deleteSubtitle = CreateLabel(TextResources.Reglages_CarteTormelia_Supprimer_SousTitre, "FontSizeCaption");
            deleteSubtitle.TextColor = FindResource<Color>("TormeliaCardGreyColor");
            deleteCard.Children.Add(deleteSubtitle);
            section.Children.Add(deleteCard);

            return section;
        }

        /// <summary>
        /// Single row: a label in the star column and a switch in the auto column, as
        /// CreateTwoColumnGrid lays them out.
        /// </summary>
        private View CreateStandbySection()
        {
            var section = new StackLayout { Spacing = 0, BackgroundColor = Color.White };
            section.Children.Add(CreateSectionHeader(TextResources.Reglages_Veille_Titre));

            var standbyRow = CreateTwoColumnGrid();
            var standbyLabel = CreateLabel(TextResources.Reglages_Veille_Desactiver, "FontSizeSubtitle1", "SemiBoldFont");
            standbyLabel.VerticalOptions = LayoutOptions.Center;
            standbyRow.Children.Add(standbyLabel);

            var standbySwitch = new YesNoSwitch
            {
                Margin = new Thickness(15, 0, 0, 0),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(standbySwitch, 1);
            // TwoWay lets a user's toggle write back to AutoStandby, and model changes move the
            // switch.
            standbySwitch.SetBinding(YesNoSwitch.IsToggledProperty, new Binding("AutoStandby", BindingMode.TwoWay));
            standbyRow.Children.Add(standbySwitch);
            section.Children.Add(standbyRow);

            return section;
        }

        /// <summary>
        /// Both status rows are read-only; the Reglages_Notification_system link below sends the
        /// user to OpenSettingsCmd to change them.
        /// </summary>
        private View CreatePrivacySection()
        {
            var dataStatusColor = Color.FromRgb(184, 184, 184);
            var section = new StackLayout { Spacing = 0, BackgroundColor = Color.White };
            // This entry lives on the section, not on the view, so FindResource never sees it; the
            // status rows receive the colour as an argument instead.
            section.Resources.Add("DataStatusColor", dataStatusColor);

            section.Children.Add(CreateSectionHeader(TextResources.Reglages_RGPD_Titre));
            section.Children.Add(CreateStatusRow(TextResources.Reglages_RGPD_Position, "IsGeolocEnabled", dataStatusColor));
            section.Children.Add(CreateDashSeparator());
            section.Children.Add(CreateStatusRow(TextResources.Reglages_Notification_Titre, "IsNotificationEnabled", dataStatusColor));
            // A plain one-unit line is used here instead of the dashed image, separating the
            // status rows from the link button.
            section.Children.Add(new BoxView
            {
                HeightRequest = 1,
                BackgroundColor = FindResource<Color>("TormeliaBackgroundColor")
            });
            section.Children.Add(CreateLinkButton(TextResources.Reglages_Notification_system, "OpenSettingsCmd"));

            return section;
        }

        /// <summary>
        /// The outer Grid has one cell, so the ActivityIndicatorView added after the notification
        /// stack is laid over it.
        /// </summary>
        private View CreateNotificationsSection()
        {
            var section = new Grid { BackgroundColor = Color.White };
            var notifications = new StackLayout { Spacing = 0 };

            notifications.Children.Add(CreateSectionHeader(TextResources.Reglages_RGPD_Notification));
            notifications.Children.Add(CreateNotificationToggleRow(TextResources.Reglages_Notification_Promo, "PromoOffersNotifications"));
            notifications.Children.Add(CreateDashSeparator());
            notifications.Children.Add(CreateNotificationToggleRow(TextResources.Reglages_Notification_Jeux, "GamesNotifications"));

            // This row uses a plain Grid rather than the two-column helper. The label and the
            // switch share a single cell, so the label's right margin of 100 keeps its text clear
            // of the end-aligned switch.
            var mobilePaymentRow = new Grid();
            // The mobile payment row is shown only while GotWallet is true.
            mobilePaymentRow.SetBinding(VisualElement.IsVisibleProperty, "GotWallet");
            var mobilePaymentLabel = new Label
            {
                Margin = new Thickness(10, 10, 100, 10),
                VerticalOptions = LayoutOptions.Center,
                Text = TextResources.Reglages_PaiementMobile_Notification
            };
            // The label and the switch both carry the same feature-flag attached property.
            mobilePaymentLabel.SetValue(Features.FeatureFlagProperty, Features.Feature.PaiementMobileFull);
            mobilePaymentRow.Children.Add(mobilePaymentLabel);

            var mobilePaymentSwitch = new YesNoSwitch
            {
                Margin = new Thickness(0, 10, 10, 10),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            // Unlike the promo and games toggles, this switch has no IsEnabled binding.
            mobilePaymentSwitch.SetBinding(YesNoSwitch.IsToggledProperty, new Binding("PaiementMobileNotifications", BindingMode.TwoWay));
            mobilePaymentSwitch.SetValue(Features.FeatureFlagProperty, Features.Feature.PaiementMobileFull);
            mobilePaymentRow.Children.Add(mobilePaymentSwitch);
            notifications.Children.Add(mobilePaymentRow);

            section.Children.Add(notifications);
            section.Children.Add(new ActivityIndicatorView());

            return section;
        }

        /// <summary>
        /// Unlike the other sections, the support header adds a version label beside the title, so
        /// it builds its own two-column Grid instead of calling CreateSectionHeader.
        /// </summary>
        private View CreateSupportSection()
        {
            var section = new StackLayout { Spacing = 0 };

            var header = new Grid { BackgroundColor = Color.White };
            // The auto column sizes to the title, and the star column takes the remaining width
            // for the end-aligned version text.
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            header.ColumnDefinitions.Add(new ColumnDefinition());
            header.Children.Add(CreateSectionTitle(TextResources.Reglages_Support_Titre));

            var versionLabel = new Label
            {
                Padding = new Thickness(0, 0, 20, 0),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = FindResource<double>("FontSizeCaption")
            };
            Grid.SetColumn(versionLabel, 1);
            versionLabel.SetBinding(Label.TextProperty, "AppVersionLong");
            header.Children.Add(versionLabel);

            var bottomLine = CreateBottomLine();
            // Without the span, the bottom line would cover only the title column.
            Grid.SetColumnSpan(bottomLine, 2);
            header.Children.Add(bottomLine);
            section.Children.Add(header);

            section.Children.Add(CreateLinkButton(TextResources.Reglages_Support_Tuto, "OpenTutorialCmd"));
            var hotlineButton = CreateLinkButton(TextResources.Reglages_Support_AlloTormelia, "OpenAlloTormeliaCmd");
            // The hotline link shows only while DisplayAlloTormelia is true; the other support
            // links are always present.
            hotlineButton.SetBinding(VisualElement.IsVisibleProperty, "DisplayAlloTormelia");
            section.Children.Add(hotlineButton);
            section.Children.Add(CreateLinkButton(TextResources.Reglages_Support_CGU, "OpenTermsAndConditionsCommand"));
            section.Children.Add(CreateLinkButton(TextResources.Reglages_Article5_Titre, "OpenArticle5Command"));

            return section;
        }

        /// <summary>
        /// The entire section is hidden unless ShowDevSection is true.
        /// </summary>
        private View CreateDevSection()
        {
            var section = new StackLayout { Spacing = 0 };
            section.SetBinding(VisualElement.IsVisibleProperty, "ShowDevSection");

            var header = CreateSectionHeader(TextResources.Reglages_Dev_Titre);
            // The header gets an explicit white background because this section's StackLayout sets
            // none, unlike the sections that wrap their headers in white.
            header.BackgroundColor = Color.White;
            section.Children.Add(header);
            section.Children.Add(CreateLinkButton(TextResources.Reglages_Dev_ViderCache, "ClearCacheCmd"));
            section.Children.Add(CreateLinkButton(TextResources.Reglages_Dev_EnvoyerToken, "SendTokenCmd"));

            return section;
        }

        /// <summary>
        /// Title and line share the Grid's single cell; the line's End vertical option draws it
        /// along the bottom edge of the title.
        /// </summary>
        private Grid CreateSectionHeader(string title)
        {
            var header = new Grid();
            header.Children.Add(CreateSectionTitle(title));
            header.Children.Add(CreateBottomLine());
            return header;
        }

        /// <summary>
        /// A padding of 20 on the left, top and bottom sets the header height around the text.
        /// </summary>
        private Label CreateSectionTitle(string title)
        {
            var label = CreateLabel(title, "FontSizeBody1", "SemiBoldFont");
            label.Padding = new Thickness(20, 20, 0, 20);
            label.VerticalTextAlignment = TextAlignment.Center;
            return label;
        }

        private BoxView CreateBottomLine()
        {
            return new BoxView
            {
                HeightRequest = 1,
                VerticalOptions = LayoutOptions.End,
                BackgroundColor = FindResource<Color>("TormeliaBackgroundColor")
            };
        }

        /// <summary>
        /// The first column is star-sized, so the label takes the leftover width; the second is
        /// auto-sized to the control placed in column 1.
        /// </summary>
        private Grid CreateTwoColumnGrid()
        {
            var grid = new Grid
            {
                Padding = new Thickness(20),
                ColumnSpacing = 5
            };
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            return grid;
        }

        /// <summary>
        /// Reuses the two-column grid, but replaces its padding with horizontal-only padding of 20
        /// and fixes the height at 40.
        /// </summary>
        private Grid CreateStatusRow(string title, string statusPath, Color statusColor)
        {
            var row = CreateTwoColumnGrid();
            row.HeightRequest = 40;
            row.Padding = new Thickness(20, 0);

            var titleLabel = CreateLabel(title, "FontSizeSubtitle1", "SemiBoldFont");
            titleLabel.VerticalOptions = LayoutOptions.Center;
            row.Children.Add(titleLabel);

            var statusLabel = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                FontSize = FindResource<double>("FontSizeSubtitle1"),
                TextColor = statusColor
            };
            Grid.SetColumn(statusLabel, 1);
            // BoolToTextConverter turns the boolean at statusPath into the displayed text. The
            // binding uses Label.Text's default mode, so the value is display-only.
            statusLabel.SetBinding(Label.TextProperty, new Binding(statusPath, converter: FindResource<IValueConverter>("BoolToTextConverter")));
            row.Children.Add(statusLabel);

            return row;
        }

        /// <summary>
        /// Both notification rows bind IsEnabled to the same IsNotificationToogleEnabled path, so
        /// they are enabled and disabled together.
        /// </summary>
        private Grid CreateNotificationToggleRow(string title, string togglePath)
        {
            var row = CreateTwoColumnGrid();

            var titleLabel = CreateLabel(title, "FontSizeSubtitle1", "SemiBoldFont");
            titleLabel.VerticalOptions = LayoutOptions.Center;
            row.Children.Add(titleLabel);

            var toggle = new YesNoSwitch
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(toggle, 1);
            toggle.SetBinding(VisualElement.IsEnabledProperty, "IsNotificationToogleEnabled");
            // The binding is TwoWay, so togglePath must name a writable property on the
            // BindingContext.
            toggle.SetBinding(YesNoSwitch.IsToggledProperty, new Binding(togglePath, BindingMode.TwoWay));
            row.Children.Add(toggle);

            return row;
        }

        /// <summary>
        /// An image stretched by Aspect.Fill to one unit high, inset 15 on each side.
        /// </summary>
        private Image CreateDashSeparator()
        {
            return new Image
            {
                Margin = new Thickness(15, 0),
                HeightRequest = 1,
                Aspect = Aspect.Fill,
                Source = "commun_separateur_tiret"
            };
        }

        /// <summary>
        /// The caller passes only a command path, so the command is resolved from the
        /// BindingContext. The spacing and padding values are the same for every link.
        /// </summary>
        private CTALarge CreateLinkButton(string text, string commandPath)
        {
            var button = new CTALarge();
            button.SetValue(CTALarge.ImageTextSpacingProperty, 0d);
            button.SetValue(CTALarge.HorizontalControlPaddingProperty, new Thickness(20, 0, 27, 0));
            button.SetValue(CTALarge.TextProperty, text);
            // Passing a string path binds against whatever BindingContext the button inherits.
            button.SetBinding(CTALarge.CommandProperty, commandPath);
            return button;
        }

        private Label CreateLabel(string text, string fontSizeKey, string fontFamilyKey = null)
        {
            var label = new Label
            {
                Text = text,
                FontSize = FindResource<double>(fontSizeKey)
            };
            // When no key is passed, FontFamily is left at the label's default.
            if (fontFamilyKey != null)
            {
                label.FontFamily = FindResource<string>(fontFamilyKey);
            }
            return label;
        }

        /// <summary>
        /// Lookup order is the view's own Resources, then Application.Current.Resources. A key
        /// found in neither returns default(T), such as 0 for a font size or null for a font
        /// family. A stored value of a different type makes the cast throw; for example, a boxed
        /// int cannot be unboxed as double.
        /// </summary>
        private T FindResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (T)value;
            }
            // The out variable from the first lookup is reused here.
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return (T)value;
            }
            return default(T);
        }
    }
}
