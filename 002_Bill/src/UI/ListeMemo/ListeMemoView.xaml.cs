/*
 * Builds the memo list screen in code as a three-row grid. The middle row stacks an empty-state
 * image, shown only when the list is empty, over a pull-to-refresh list. The top row holds a
 * collapsible header tied to the list's scrolling, and the bottom row holds an options bar hidden
 * while the list is empty. State and actions are bound by property name to view-model members.
 */
using System.Collections.Generic;
using Bill.Controls.Containers;
using Bill.Controls.Navigation;
using Bill.Data;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.ListeMemo
{
    public partial class ListeMemoView : TabContentView
    {
        private Bill.Controls.Navigation.TabContentView ListeMemoViewInstance;
        private Bill.Controls.Containers.CollectionViewExtended MemoListeView;

        private void InitializeComponent()
        {
            var reversedBoolConverter = (IValueConverter) Application.Current.Resources["BoolToReversedBoolConverter"];
            var memoYellowColor = (Color) Application.Current.Resources["MemoYellowColor"];

            ListeMemoViewInstance = this;
            Title = TextResources.ListeMemo_General_TitreVue;

            NavBarBackgroundColor = (Color) Application.Current.Resources["MemoYellowColor"];
            BackgroundColor = (Color) Application.Current.Resources["TormeliaBackgroundColor"];
            IsNavBarShadowEnabled = false;

            var mainGrid = new Grid { RowSpacing = 0 };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition());
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Empty list
            var noDataGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = memoYellowColor,
                InputTransparent = true
            };
            Grid.SetRow(noDataGrid, 1);
            noDataGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(ListeMemoViewModel.IsListEmpty)));
            noDataGrid.Children.Add(new Image
            {
                HeightRequest = 375,
                VerticalOptions = LayoutOptions.Start,
                Source = "memo_empty_background"
            });
            mainGrid.Children.Add(noDataGrid);

            // List
            var listGrid = new Grid
            {
                InputTransparent = true,
                CascadeInputTransparent = false
            };
            Grid.SetRow(listGrid, 1);

            var refreshView = new RefreshView();
            refreshView.SetBinding(RefreshView.IsRefreshingProperty, new Binding(nameof(ListeMemoViewModel.IsRefreshing)));
            refreshView.SetBinding(RefreshView.CommandProperty, new Binding(nameof(ListeMemoViewModel.RefreshCommand)));

            MemoListeView = new CollectionViewExtended
            {
                ItemSizingStrategy = ItemSizingStrategy.MeasureFirstItem,
                GotRefreshView = true,
                ItemsLayout = new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = 1 }
            };
            MemoListeView.SetBinding(ItemsView.ItemsSourceProperty, new Binding(nameof(ListeMemoViewModel.List)));

            var itemTemplateLoader = new MemoItemTemplateLoader { root = this };
            var itemTemplate = new DataTemplate(itemTemplateLoader.LoadDataTemplate);
            itemTemplateLoader.parentValues = new object[] { itemTemplate, MemoListeView, refreshView, listGrid, mainGrid, this };
            MemoListeView.ItemTemplate = itemTemplate;

            refreshView.Content = MemoListeView;
            listGrid.Children.Add(refreshView);
            mainGrid.Children.Add(listGrid);

            // Header
            var collapsibleHeader = new CollapsibleControl
            {
                InputTransparent = true,
                CascadeInputTransparent = false,
                FadeDuringTransition = false,
                ScrollableContent = MemoListeView
            };

            var expandedStackLayout = new StackLayout
            {
                Padding = new Thickness(12, 20, 0, 30),
                BackgroundColor = memoYellowColor
            };

            var sousTitreLabel = new Label
            {
                FontSize = (double) Application.Current.Resources["FontSizeH7"],
                TextColor = Color.White
            };
            sousTitreLabel.SetBinding(Label.TextProperty, new Binding(nameof(ListeMemoViewModel.SousTitre)));
            expandedStackLayout.Children.Add(sousTitreLabel);

            expandedStackLayout.Children.Add(new Label
            {
                FontSize = 42,
                FontFamily = (string) Application.Current.Resources["BoldFont"],
                TextColor = Color.White,
                Text = TextResources.ListeMemo_General_Titre
            });

            expandedStackLayout.Children.Add(CreateAddItemFrame(reversedBoolConverter));
            collapsibleHeader.ExpandedContent = new ContentView { Content = expandedStackLayout };

            var collapsedStackLayout = new StackLayout
            {
                Padding = new Thickness(12, 0, 0, 30),
                BackgroundColor = memoYellowColor
            };
            collapsedStackLayout.Children.Add(CreateAddItemFrame(reversedBoolConverter));
            collapsibleHeader.CollapsedContent = new ContentView { Content = collapsedStackLayout };

            mainGrid.Children.Add(collapsibleHeader);

            // Options
            var optionsGrid = new Grid { Padding = new Thickness(6, 10, 15, 10) };
            Grid.SetRow(optionsGrid, 2);
            optionsGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(ListeMemoViewModel.IsListEmpty), converter: reversedBoolConverter));

            var labelStyle = new Style(typeof(Label));
            labelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            labelStyle.Setters.Add(new Setter
            {
                Property = Label.PaddingProperty,
                Value = Device.RuntimePlatform == Device.iOS ? new Thickness(0, 0, 0, 5) : new Thickness(0)
            });
            labelStyle.Setters.Add(new Setter { Property = Label.LineHeightProperty, Value = Application.Current.Resources["LineHeightLarge"] });
            labelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = Application.Current.Resources["FontSizeBody2"] });
            optionsGrid.Resources.Add("LabelStyle", labelStyle);

            var separatorLabelStyle = new Style(typeof(Label)) { BasedOn = labelStyle };
            separatorLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Application.Current.Resources["SecondaryTextColor"] });
            separatorLabelStyle.Setters.Add(new Setter { Property = Label.TextProperty, Value = " | " });
            optionsGrid.Resources.Add("SeparatorLabelStyle", separatorLabelStyle);

            var buttonLabelStyle = new Style(typeof(Label)) { BasedOn = labelStyle };
            buttonLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = Application.Current.Resources["SemiBoldFont"] });
            buttonLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Application.Current.Resources["TormeliaPrimaryColor"] });
            optionsGrid.Resources.Add("ButtonLabelStyle", buttonLabelStyle);

            optionsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
            optionsGrid.ColumnDefinitions.Add(new ColumnDefinition());
            optionsGrid.ColumnDefinitions.Add(new ColumnDefinition());

            var allItemsCheckbox = new CheckBox
            {
                HeightRequest = 30,
                VerticalOptions = LayoutOptions.Center
            };
            allItemsCheckbox.SetBinding(CheckBox.IsCheckedProperty, new Binding(nameof(ListeMemoViewModel.AllItemsCheckboxSelected)));
            optionsGrid.Children.Add(allItemsCheckbox);

            var allItemsCheckboxLabel = new Label
            {
                Style = buttonLabelStyle,
                Text = "Toute la liste"
            };
            Grid.SetColumn(allItemsCheckboxLabel, 1);
            var allItemsTap = new TapGestureRecognizer();
            allItemsTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(ListeMemoViewModel.BottomCheckboxSelectedChangedCommand)));
            allItemsCheckboxLabel.GestureRecognizers.Add(allItemsTap);
            optionsGrid.Children.Add(allItemsCheckboxLabel);

            var actionsStackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                Spacing = 0,
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetColumn(actionsStackLayout, 2);

            var deleteLabel = new Label
            {
                Style = buttonLabelStyle,
                Text = TextResources.ListeMemo_Option_SuppressionMultiple
            };
            deleteLabel.SetBinding(VisualElement.OpacityProperty, new Binding(nameof(ListeMemoViewModel.IsAnyItemSelectedOpacity)));
            var deleteTap = new TapGestureRecognizer();
            deleteTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(ListeMemoViewModel.DeleteSelectedCommand)));
            deleteLabel.GestureRecognizers.Add(deleteTap);
            actionsStackLayout.Children.Add(deleteLabel);

            var separatorLabel = new Label
            {
                Margin = new Thickness(10, 0),
                Style = separatorLabelStyle
            };
            separatorLabel.SetBinding(VisualElement.OpacityProperty, new Binding(nameof(ListeMemoViewModel.IsAnyItemSelectedOpacity)));
            actionsStackLayout.Children.Add(separatorLabel);

            var reOrderLabel = new Label
            {
                Style = buttonLabelStyle,
                Text = TextResources.ListeMemo_Option_Reorganiser
            };
            var reOrderTap = new TapGestureRecognizer();
            reOrderTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(ListeMemoViewModel.ReOrderCommand)));
            reOrderLabel.GestureRecognizers.Add(reOrderTap);
            actionsStackLayout.Children.Add(reOrderLabel);

            optionsGrid.Children.Add(actionsStackLayout);
            mainGrid.Children.Add(optionsGrid);

            Content = mainGrid;
        }

        /// <summary>
        /// Called once for the expanded header and once for the collapsed header, because a
        /// Xamarin.Forms element can have only one parent.
        /// </summary>
        private static Frame CreateAddItemFrame(IValueConverter reversedBoolConverter)
        {
            var frame = new Frame
            {
                Margin = new Thickness(3, 0, 15, 0),
                Padding = new Thickness(0),
                HeightRequest = 55,
                BackgroundColor = Color.White,
                HasShadow = false,
                CornerRadius = 5
            };
            // The reversed converter hides the frame whenever IsMc18 is true.
            frame.SetBinding(VisualElement.IsVisibleProperty, new Binding(nameof(ListeMemoViewModel.IsMc18), converter: reversedBoolConverter));

            var addItemStackLayout = new StackLayout
            {
                Padding = new Thickness(15, 0),
                Spacing = 15,
                Orientation = StackOrientation.Horizontal
            };
            var addItemTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            // The binding has no source, so it resolves against the inherited BindingContext, as
            // the rest of the page's bindings do.
            addItemTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(nameof(ListeMemoViewModel.AddItemRequestCommand)));
            addItemStackLayout.GestureRecognizers.Add(addItemTap);

            addItemStackLayout.Children.Add(new Image
            {
                WidthRequest = 21,
                HeightRequest = 25,
                VerticalOptions = LayoutOptions.Center,
                Source = "memo_search_icon"
            });
            addItemStackLayout.Children.Add(new Label
            {
                VerticalOptions = LayoutOptions.Center,
                FontSize = (double) Application.Current.Resources["FontSizeSubtitle1"],
                TextColor = (Color) Application.Current.Resources["TormeliaPrimaryColor"],
                Text = TextResources.ListeMemo_General_AjoutProduit
            });

            frame.Content = addItemStackLayout;
            return frame;
        }
    }
}
