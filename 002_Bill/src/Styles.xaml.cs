/*
 * Builds the app's shared resource dictionary in code: converters, colors, sizes, fonts, styles
 * and control templates.
 */
using Bill.Controls.Buttons;
using Bill.Controls.Containers;
using Bill.Controls.Navigation;
using Bill.Converters;
using CarouselView.FormsPlugin.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Bill
{
    public partial class App : Application
    {
        /// <summary>
        /// Add each key before any later resourceDic[...] lookup reads it; a missing key throws.
        /// </summary>
        private void InitializeComponent()
        {
            var resourceDic = new ResourceDictionary();
            Resources = resourceDic;

            resourceDic.Add("BoolToNotEmptyConverter", new BoolToNotEmptyConverter());
            resourceDic.Add("BoolToTextConverter", new BoolToTextConverter());
            resourceDic.Add("BoolToReversedBoolConverter", new BoolToReversedBoolConverter());
            resourceDic.Add("BoolToRedColorConverter", new BoolToRedColorConverter());
            resourceDic.Add("BoolToOpacityConverter", new BoolToOpacityConverter());
            resourceDic.Add("BoolToCheckedImageConverter", new BoolToCheckedImageConverter());
            resourceDic.Add("LabelTextToVisibilityConverter", new LabelTextToVisibilityConverter());
            resourceDic.Add("DEV_CONFIG", "DEV");
            resourceDic.Add("RCT_CONFIG", "RCT");
            resourceDic.Add("IMG_CONFIG", "IMG");
            resourceDic.Add("PRD_CONFIG", "PRD");
            resourceDic.Add("MOCK_CONFIG", "MOCK");
            resourceDic.Add("MOCK_LOCAL_CONFIG", "MOCK_LOCAL");
            resourceDic.Add("TormeliaBackgroundColor", new global::Xamarin.Forms.Color(0.9058823585510254,0.9058823585510254,0.9058823585510254,1));
            resourceDic.Add("TormeliaPrimaryColor", new global::Xamarin.Forms.Color(0,0.4000000059604645,0.800000011920929,1));
            resourceDic.Add("TormeliaSecondaryColor", new global::Xamarin.Forms.Color(1,0.4000000059604645,0.20000000298023224,1));
            resourceDic.Add("TormeliaDisabledColor", new global::Xamarin.Forms.Color(0.6000000238418579,0.6000000238418579,0.6000000238418579,1));
            resourceDic.Add("TormeliaCardGreyColor", new global::Xamarin.Forms.Color(0.6000000238418579,0.6000000238418579,0.6000000238418579,1));
            resourceDic.Add("SuccessColor", new global::Xamarin.Forms.Color(0.21960784494876862,0.6823529601097107,0.11764705926179886,1));
            resourceDic.Add("TormeliaGrattageColor", new global::Xamarin.Forms.Color(0.40784314274787903,0.22745098173618317,0.7450980544090271,1));
            resourceDic.Add("ErrorColor", new global::Xamarin.Forms.Color(0.9137254953384399,0.10588235408067703,0.2705882489681244,1));
            resourceDic.Add("SecondaryTextColor", new global::Xamarin.Forms.Color(0.7215686440467834,0.7215686440467834,0.7215686440467834,1));
            resourceDic.Add("FidelityBackgroundCorlor", new global::Xamarin.Forms.Color(0.95686274766922,0.9490196108818054,0.9411764740943909,1));
            resourceDic.Add("MemoYellowColor", new global::Xamarin.Forms.Color(1,0.7568627595901489,0,1));
            resourceDic.Add("TombolaColor", new global::Xamarin.Forms.Color(0.501960813999176,0.800000011920929,0.4000000059604645,1));
            resourceDic.Add("CreationFidLegalColor", new global::Xamarin.Forms.Color(0.35686275362968445,0.35686275362968445,0.35686275362968445,1));
            resourceDic.Add("GraySeparatorLine", new global::Xamarin.Forms.Color(0.8235294222831726,0.8745098114013672,0.9372549057006836,1));
            resourceDic.Add("ColorGrayText", new global::Xamarin.Forms.Color(0.29411765933036804,0.32549020648002625,0.4117647111415863,1));
            resourceDic.Add("ColorBackgroundPage", new global::Xamarin.Forms.Color(0.9803921580314636,0.9803921580314636,0.9803921580314636,1));
            resourceDic.Add("ColorTormeliaAccent", new global::Xamarin.Forms.Color(0.47843137383461,0.7960784435272217,0.9647058844566345,1));
            resourceDic.Add("ColorTormeliaAccentPressed", new global::Xamarin.Forms.Color(0.29019609093666077,0.5647059082984924,0.886274516582489,1));
            resourceDic.Add("ColorTormeliaBlue", new global::Xamarin.Forms.Color(0,0.4000000059604645,0.800000011920929,1));
            resourceDic.Add("ColorTormeliaBlueLight", new global::Xamarin.Forms.Color(0.8941176533699036,0.9490196108818054,0.9960784316062927,1));
            resourceDic.Add("ColorTormeliaBlueBright", new global::Xamarin.Forms.Color(0.250980406999588,0.7607843279838562,0.9882352948188782,1));
            resourceDic.Add("ColorTormeliaBlueDark", new global::Xamarin.Forms.Color(0.29019609093666077,0.5647059082984924,0.886274516582489,1));
            resourceDic.Add("ColorTormeliaBlueHeader", new global::Xamarin.Forms.Color(0.8980392217636108,0.9176470637321472,0.9607843160629272,1));
            resourceDic.Add("ColorTormeliaOrange", new global::Xamarin.Forms.Color(1,0.5333333611488342,0,1));
            resourceDic.Add("ColorTormeliaOrangePressed", new global::Xamarin.Forms.Color(1,0.4313725531101227,0,1));
            resourceDic.Add("ColorTormeliaGray", new global::Xamarin.Forms.Color(0.46666666865348816,0.46666666865348816,0.46666666865348816,1));
            resourceDic.Add("ColorLightBlueGrey", new global::Xamarin.Forms.Color(0.8235294222831726,0.8745098114013672,0.9372549057006836,1));
            resourceDic.Add("ColorLightGrey", new global::Xamarin.Forms.Color(0.9333333373069763,0.9333333373069763,0.9333333373069763,1));
            resourceDic.Add("ColorLightGrayLabel", new global::Xamarin.Forms.Color(0.5176470875740051,0.5176470875740051,0.5176470875740051,1));
            resourceDic.Add("ColorDarkGrey", new global::Xamarin.Forms.Color(0.2666666805744171,0.2666666805744171,0.2666666805744171,1));
            resourceDic.Add("ColorTormeliaWhite", new global::Xamarin.Forms.Color(1,1,1,1));
            resourceDic.Add("ColorTormeliaDarkGray", new global::Xamarin.Forms.Color(0.29411765933036804,0.32549020648002625,0.4117647111415863,1));
            resourceDic.Add("ColorBtnDarkGray", new global::Xamarin.Forms.Color(0.3333333432674408,0.3333333432674408,0.3333333432674408,1));
            resourceDic.Add("ColorBtnLightGray", new global::Xamarin.Forms.Color(0.8980392217636108,0.8980392217636108,0.8980392217636108,1));
            resourceDic.Add("ColorBtnDisabledGray", new global::Xamarin.Forms.Color(0.6666666865348816,0.6666666865348816,0.6666666865348816,1));
            resourceDic.Add("ColorBtnWhite", new global::Xamarin.Forms.Color(0.8980392217636108,0.8980392217636108,0.8980392217636108,1));
            resourceDic.Add("ColorBtnBlue", new global::Xamarin.Forms.Color(0.8980392217636108,0.8980392217636108,0.8980392217636108,1));
            resourceDic.Add("ColorBtnBlueElectric", new global::Xamarin.Forms.Color(0.3921568691730499,0.9019607901573181,1,1));
            resourceDic.Add("ColorOverlay", new global::Xamarin.Forms.Color(0.1764705926179886,0.1764705926179886,0.1764705926179886,0.9333333373069763));
            resourceDic.Add("ColorHomeTitle", new global::Xamarin.Forms.Color(0.29411765933036804,0.32549020648002625,0.40784314274787903,1));
            resourceDic.Add("ColorTabsNotSelected", new global::Xamarin.Forms.Color(0.800000011920929,0.800000011920929,0.800000011920929,1));
            resourceDic.Add("HeightTabBar", 64d);
            resourceDic.Add("DeltaScanView", 5d);
            resourceDic.Add("NavBarHeight", 80d);
            resourceDic.Add("GridLengthHeightNavBar", new global::Xamarin.Forms.GridLength(80));
            resourceDic.Add("basePadding", new global::Xamarin.Forms.Thickness(0)
            {
                Bottom = 8,
                Left = 12,
                Right = 12,
                Top = 8
            });
            resourceDic.Add("LightFont", "RobotoLight");
            resourceDic.Add("RegularFont", "RobotoRegular");
            resourceDic.Add("SemiBoldFont", "RobotoMedium");
            resourceDic.Add("BoldFont", "RobotoBold");
            resourceDic.Add("PriceBoldFont", "RobotoBlack");
            resourceDic.Add("LineHeightLarge", 1.3d);
            resourceDic.Add("FontSizeOverline", 11D);
            resourceDic.Add("FontSizeCaption", 12D);
            resourceDic.Add("FontSizeBody2", 14D);
            resourceDic.Add("FontSizeSubtitle2", 15D);
            resourceDic.Add("FontSizeSubtitle1", 16D);
            resourceDic.Add("FontSizeBody1", 18D);
            resourceDic.Add("FontSizeH7", 20D);
            resourceDic.Add("FontSizeH6", 22D);
            resourceDic.Add("FontSizeH5", 30D);
            resourceDic.Add("FontSizeH4", 40D);
            resourceDic.Add("FontSizeH3", 45D);
            resourceDic.Add("FontSizeH2", 50D);
            resourceDic.Add("FontSizeH1", 70D);
            resourceDic.Add("FontSizeNavBarTitle", 18d);
            resourceDic.Add("FontSizeNavBarSubTitle", 12d);
            resourceDic.Add("FontSizeTabBarText", 10d);
            resourceDic.Add("FontSizeVeryImportantText", 35d);
            resourceDic.Add("FontSizeImportantText", 30d);
            resourceDic.Add("FontSizeBigTitleText", 20d);
            resourceDic.Add("FontSizeTitleText", 18d);
            resourceDic.Add("FontSizeVeryLargeText", 16d);
            resourceDic.Add("FontSizeLargeText", 14d);
            resourceDic.Add("FontSizeMediumText", 12d);
            resourceDic.Add("FontSizeSmallText", 10d);

            resourceDic.Add(new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = resourceDic["FontSizeBody2"] },
                    new Setter { Property = Label.FontFamilyProperty, Value = resourceDic["RegularFont"] },
                    new Setter { Property = Label.TextColorProperty, Value = global::Xamarin.Forms.Color.Black },
                }
            });

            var styleButtonActionBase = new Style(typeof(Button))
            {
                Setters =
                {
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = resourceDic["TormeliaPrimaryColor"] },
                    new Setter { Property = Button.TextColorProperty, Value = global::Xamarin.Forms.Color.White },
                    new Setter { Property = Button.BorderWidthProperty, Value = 0d },
                    new Setter { Property = Button.CornerRadiusProperty, Value = 25 },
                    new Setter { Property = Button.PaddingProperty, Value = new global::Xamarin.Forms.Thickness(8) },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 50d },
                    new Setter { Property = Button.FontSizeProperty, Value = resourceDic["FontSizeSubtitle2"] },
                    new Setter { Property = Button.FontFamilyProperty, Value = resourceDic["SemiBoldFont"] },
                    new Setter
                    {
                        Property = VisualStateManager.VisualStateGroupsProperty,
                        Value = new VisualStateGroupList
                        {
                            new VisualStateGroup
                            {
                                Name = "CommonStates",
                                States =
                                {
                                    new VisualState { Name = "Normal" },
                                    new VisualState
                                    {
                                        Name = "Disabled",
                                        Setters =
                                        {
                                            new Setter { Property = VisualElement.BackgroundColorProperty, Value = resourceDic["TormeliaDisabledColor"] },
                                            new Setter { Property = Button.TextColorProperty, Value = global::Xamarin.Forms.Color.White },
                                        }
                                    },
                                }
                            },
                        }
                    },
                }
            };
            resourceDic.Add("ActionButton", styleButtonActionBase);

            resourceDic.Add("InactiveActionButton", new Style(typeof(Button))
            {
                BasedOn = (Style)resourceDic["ActionButton"],
                Setters =
                {
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = resourceDic["TormeliaDisabledColor"] },
                    new Setter { Property = Button.TextColorProperty, Value = global::Xamarin.Forms.Color.White },
                }
            });

            resourceDic.Add("SecondaryActionButton", new Style(typeof(Button))
            {
                BasedOn = (Style)resourceDic["ActionButton"],
                Setters =
                {
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = resourceDic["TormeliaBackgroundColor"] },
                    new Setter { Property = Button.TextColorProperty, Value = resourceDic["TormeliaPrimaryColor"] },
                }
            });

            resourceDic.Add("OutlinedButtonStyle", new Style(typeof(Button))
            {
                BasedOn = (Style)resourceDic["ActionButton"],
                Setters =
                {
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = global::Xamarin.Forms.Color.Transparent },
                    new Setter { Property = Button.TextColorProperty, Value = global::Xamarin.Forms.Color.White },
                    new Setter { Property = Button.BorderWidthProperty, Value = 1d },
                    new Setter { Property = Button.BorderColorProperty, Value = global::Xamarin.Forms.Color.White },
                }
            });

            resourceDic.Add(new Style(typeof(NavbarActionButton))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = View.MarginProperty,
                        Value = new OnPlatform<global::Xamarin.Forms.Thickness>
                        {
                            Android = new global::Xamarin.Forms.Thickness(-8, 0),
                        }
                    },
                    new Setter { Property = Button.TextColorProperty, Value = resourceDic["TormeliaPrimaryColor"] },
                    new Setter { Property = Button.FontSizeProperty, Value = resourceDic["FontSizeSubtitle1"] },
                    new Setter { Property = Button.FontFamilyProperty, Value = resourceDic["SemiBoldFont"] },
                    new Setter { Property = Button.BorderWidthProperty, Value = 0d },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = global::Xamarin.Forms.Color.Transparent },
                    new Setter { Property = View.VerticalOptionsProperty, Value = global::Xamarin.Forms.LayoutOptions.Center },
                }
            });

            resourceDic.Add(new Style(typeof(RefreshView))
            {
                Setters =
                {
                    new Setter { Property = RefreshView.RefreshColorProperty, Value = resourceDic["TormeliaPrimaryColor"] },
                }
            });

            resourceDic.Add("LabelDiscountStyle", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontFamilyProperty, Value = resourceDic["PriceBoldFont"] },
                    new Setter { Property = Label.FontSizeProperty, Value = resourceDic["FontSizeH1"] },
                    new Setter { Property = Label.TextColorProperty, Value = resourceDic["TormeliaPrimaryColor"] },
                }
            });

            resourceDic.Add("LabelProductTitleStyle", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = resourceDic["FontSizeSubtitle1"] },
                    new Setter { Property = Label.FontFamilyProperty, Value = resourceDic["SemiBoldFont"] },
                    new Setter { Property = Label.TextColorProperty, Value = global::Xamarin.Forms.Color.Black },
                    new Setter { Property = Label.LineHeightProperty, Value = resourceDic["LineHeightLarge"] },
                }
            });

            resourceDic.Add("OnBoardingLittleText", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = resourceDic["FontSizeBody2"] },
                    new Setter { Property = Label.LineHeightProperty, Value = 1.25 },
                    new Setter { Property = Label.CharacterSpacingProperty, Value = 0.3 },
                    new Setter { Property = View.MarginProperty, Value = new global::Xamarin.Forms.Thickness(0, 30, 0, 0) },
                }
            });

            resourceDic.Add("btnAppSiteLink", new Style(typeof(Button))
            {
                Setters =
                {
                    new Setter { Property = View.HorizontalOptionsProperty, Value = global::Xamarin.Forms.LayoutOptions.Center },
                    new Setter { Property = View.VerticalOptionsProperty, Value = global::Xamarin.Forms.LayoutOptions.Center },
                    new Setter { Property = Button.BorderColorProperty, Value = resourceDic["ColorTormeliaAccent"] },
                    new Setter { Property = Button.BorderRadiusProperty, Value = 5 },
                    new Setter { Property = Button.BorderWidthProperty, Value = 1d },
                    new Setter { Property = Button.FontSizeProperty, Value = resourceDic["FontSizeMediumText"] },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = resourceDic["ColorTormeliaAccent"] },
                    new Setter { Property = Button.TextColorProperty, Value = global::Xamarin.Forms.Color.White },
                }
            });

            var tabContentViewWithNavbar = new ControlTemplate();
            ((IDataTemplate)tabContentViewWithNavbar).LoadTemplate = new TabContentViewWithNavbarLoader
            {
                parentValues = new object[] { tabContentViewWithNavbar, resourceDic, this },
                root = this
            }.LoadDataTemplate;
            resourceDic.Add("TabContentViewWithNavbar", tabContentViewWithNavbar);

            var modalTemplate = new ControlTemplate();
            ((IDataTemplate)modalTemplate).LoadTemplate = new ModalTemplateLoader
            {
                parentValues = new object[] { modalTemplate, resourceDic, this },
                root = this
            }.LoadDataTemplate;
            resourceDic.Add("ModalTemplate", modalTemplate);

            var pageExtendedTemplate = new ControlTemplate();
            ((IDataTemplate)pageExtendedTemplate).LoadTemplate = new PageExtendedTemplateLoader
            {
                parentValues = new object[] { pageExtendedTemplate, resourceDic, this },
                root = this
            }.LoadDataTemplate;
            resourceDic.Add("PageExtendedTemplate", pageExtendedTemplate);

            resourceDic.Add("lblSectionHeader", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = View.MarginProperty, Value = new global::Xamarin.Forms.Thickness(0, 0, 0, 0) },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = global::Xamarin.Forms.LayoutOptions.Start },
                    new Setter { Property = View.VerticalOptionsProperty, Value = global::Xamarin.Forms.LayoutOptions.Center },
                    new Setter
                    {
                        Property = Label.FontAttributesProperty,
                        Value = new global::Xamarin.Forms.FontAttributesConverter().ConvertFromInvariantString("Bold"),
                    },
                    new Setter { Property = Label.FontSizeProperty, Value = 18d },
                    new Setter { Property = Label.TextColorProperty, Value = new global::Xamarin.Forms.Color(0, 0, 0, 1) },
                }
            });

            resourceDic.Add("lblSectionContent", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = View.MarginProperty, Value = new global::Xamarin.Forms.Thickness(0, 0, 0, 0) },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = global::Xamarin.Forms.LayoutOptions.Start },
                    new Setter { Property = Label.FontSizeProperty, Value = resourceDic["FontSizeBody2"] },
                    new Setter { Property = Label.TextColorProperty, Value = new global::Xamarin.Forms.Color(0, 0, 0, 1) },
                }
            });

            resourceDic.Add("lblHomeTitle", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = 26d },
                    new Setter { Property = Label.TextColorProperty, Value = resourceDic["ColorHomeTitle"] },
                    new Setter { Property = Label.FontFamilyProperty, Value = "CoveredByYourGrace" },
                }
            });

            resourceDic.Add("imgSectionHeader", new Style(typeof(Image))
            {
                Setters =
                {
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 34d },
                    new Setter { Property = VisualElement.WidthRequestProperty, Value = 34d },
                    new Setter { Property = View.MarginProperty, Value = new global::Xamarin.Forms.Thickness(8, 4, 8, 4) },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = global::Xamarin.Forms.LayoutOptions.Start },
                    new Setter { Property = View.VerticalOptionsProperty, Value = global::Xamarin.Forms.LayoutOptions.Start },
                }
            });

            resourceDic.Add("GridShadow", new Style(typeof(Grid))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = VisualStateManager.VisualStateGroupsProperty,
                        Value = new VisualStateGroupList
                        {
                            new VisualStateGroup
                            {
                                Name = "CommonStates",
                                States =
                                {
                                    new VisualState
                                    {
                                        Name = "Normal",
                                        Setters =
                                        {
                                            new Setter
                                            {
                                                Property = global::Xamarin.Forms.PlatformConfiguration.AndroidSpecific.VisualElement.ElevationProperty,
                                                Value = new float?(6f),
                                            },
                                            new Setter
                                            {
                                                Property = global::Xamarin.Forms.PlatformConfiguration.iOSSpecific.VisualElement.IsShadowEnabledProperty,
                                                Value = true,
                                            },
                                            new Setter
                                            {
                                                Property = global::Xamarin.Forms.PlatformConfiguration.iOSSpecific.VisualElement.ShadowColorProperty,
                                                Value = global::Xamarin.Forms.Color.Gray,
                                            },
                                            new Setter
                                            {
                                                Property = global::Xamarin.Forms.PlatformConfiguration.iOSSpecific.VisualElement.ShadowOpacityProperty,
                                                Value = 0.2,
                                            },
                                            new Setter
                                            {
                                                Property = global::Xamarin.Forms.PlatformConfiguration.iOSSpecific.VisualElement.ShadowRadiusProperty,
                                                Value = 2d,
                                            },
                                            new Setter
                                            {
                                                Property = global::Xamarin.Forms.PlatformConfiguration.iOSSpecific.VisualElement.ShadowOffsetProperty,
                                                Value = new global::Xamarin.Forms.Size(0d, 1d),
                                            },
                                        }
                                    },
                                }
                            },
                        }
                    },
                }
            });

            resourceDic.Add("CancelActionButton", new Style(typeof(Button))
            {
                BasedOn = (Style)resourceDic["ActionButton"],
                Setters =
                {
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = global::Xamarin.Forms.Color.Transparent },
                    new Setter { Property = Button.TextColorProperty, Value = global::Xamarin.Forms.Color.Gray },
                    new Setter { Property = Button.BorderColorProperty, Value = global::Xamarin.Forms.Color.Gray },
                    new Setter { Property = Button.BorderWidthProperty, Value = 2d },
                    new Setter { Property = Button.BorderRadiusProperty, Value = 20 },
                    new Setter
                    {
                        Property = VisualStateManager.VisualStateGroupsProperty,
                        Value = new VisualStateGroupList
                        {
                            new VisualStateGroup
                            {
                                Name = "CommonStates",
                                States =
                                {
                                    new VisualState
                                    {
                                        Name = "Normal",
                                        Setters =
                                        {
                                            new Setter
                                            {
                                                Property = global::Xamarin.Forms.PlatformConfiguration.AndroidSpecific.VisualElement.ElevationProperty,
                                                Value = new float?(0f),
                                            },
                                            new Setter
                                            {
                                                Property = global::Xamarin.Forms.PlatformConfiguration.iOSSpecific.VisualElement.IsShadowEnabledProperty,
                                                Value = false,
                                            },
                                            new Setter
                                            {
                                                Property = global::Xamarin.Forms.PlatformConfiguration.iOSSpecific.VisualElement.ShadowColorProperty,
                                                Value = global::Xamarin.Forms.Color.Transparent,
                                            },
                                            new Setter
                                            {
                                                Property = global::Xamarin.Forms.PlatformConfiguration.iOSSpecific.VisualElement.ShadowOpacityProperty,
                                                Value = 0d,
                                            },
                                            new Setter
                                            {
                                                Property = global::Xamarin.Forms.PlatformConfiguration.iOSSpecific.VisualElement.ShadowRadiusProperty,
                                                Value = 0d,
                                            },
                                            new Setter
                                            {
                                                Property = global::Xamarin.Forms.PlatformConfiguration.iOSSpecific.VisualElement.ShadowOffsetProperty,
                                                Value = new global::Xamarin.Forms.Size(0d, 0d),
                                            },
                                        }
                                    },
                                }
                            },
                        }
                    },
                }
            });

            resourceDic.Add("lblTextOnboarding", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = resourceDic["FontSizeSubtitle1"] },
                    new Setter { Property = Label.TextColorProperty, Value = global::Xamarin.Forms.Color.Black },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = global::Xamarin.Forms.LayoutOptions.Center },
                    new Setter
                    {
                        Property = Label.HorizontalTextAlignmentProperty,
                        Value = new global::Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Center"),
                    },
                }
            });

            resourceDic.Add("lblTitreTextOnboarding", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontSizeProperty, Value = resourceDic["FontSizeSubtitle1"] },
                    new Setter { Property = Label.FontFamilyProperty, Value = resourceDic["SemiBoldFont"] },
                    new Setter { Property = Label.TextColorProperty, Value = global::Xamarin.Forms.Color.Black },
                    new Setter
                    {
                        Property = Label.FontAttributesProperty,
                        Value = new global::Xamarin.Forms.FontAttributesConverter().ConvertFromInvariantString("Bold"),
                    },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = global::Xamarin.Forms.LayoutOptions.Center },
                    new Setter
                    {
                        Property = Label.HorizontalTextAlignmentProperty,
                        Value = new global::Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Center"),
                    },
                }
            });

            resourceDic.Add(new Style(typeof(ActivityIndicator))
            {
                Setters =
                {
                    new Setter { Property = ActivityIndicator.ColorProperty, Value = resourceDic["ColorTormeliaAccent"] },
                }
            });

            resourceDic.Add(new Style(typeof(CarouselViewControlExtended))
            {
                ApplyToDerivedTypes = true,
                Setters =
                {
                    new Setter
                    {
                        Property = CarouselViewControl.IndicatorsTintColorProperty,
                        Value = new global::Xamarin.Forms.Color(0.0, 0.4000000059604645, 0.800000011920929, 0.20000000298023224),
                    },
                    new Setter { Property = CarouselViewControl.CurrentPageIndicatorTintColorProperty, Value = resourceDic["TormeliaPrimaryColor"] },
                }
            });

            resourceDic.Add(new Style(typeof(NavbarActionImageButton))
            {
                Setters =
                {
                    new Setter
                    {
                        Property = ImageButton.PaddingProperty,
                        Value = new OnPlatform<global::Xamarin.Forms.Thickness>
                        {
                            Android = new global::Xamarin.Forms.Thickness(8),
                        }
                    },
                    new Setter
                    {
                        Property = View.MarginProperty,
                        Value = new OnPlatform<global::Xamarin.Forms.Thickness>
                        {
                            Android = new global::Xamarin.Forms.Thickness(-8, 0),
                        }
                    },
                    new Setter { Property = ImageButtonExtended.ImageHightlightColorProperty, Value = resourceDic["ColorTormeliaBlueDark"] },
                    new Setter { Property = ImageButtonExtended.ImageColorProperty, Value = resourceDic["ColorTormeliaWhite"] },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 40d },
                    new Setter { Property = VisualElement.WidthRequestProperty, Value = 40d },
                }
            });

            resourceDic.Add(new Style(typeof(Entry))
            {
                Setters =
                {
                    new Setter { Property = Entry.FontSizeProperty, Value = resourceDic["FontSizeMediumText"] },
                }
            });

            resourceDic.Add(new Style(typeof(Button))
            {
                Setters =
                {
                    new Setter { Property = Button.FontSizeProperty, Value = resourceDic["FontSizeMediumText"] },
                }
            });

            resourceDic.Add(new Style(typeof(SearchBar))
            {
                Setters =
                {
                    new Setter { Property = SearchBar.FontSizeProperty, Value = resourceDic["FontSizeLargeText"] },
                }
            });
        }
    }
}
