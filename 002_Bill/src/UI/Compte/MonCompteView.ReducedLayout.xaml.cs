/*
 * Builds the account tab's layout in code: a Grid holds a pull-to-refresh scroll of account
 * details, card number, points, a voucher list and menu buttons, with an activity indicator placed
 * over them. Every control is tied by name-based bindings to MonCompteViewModel properties and
 * commands, resolved against whatever BindingContext the view receives. Two helpers build the
 * repeated tap gestures and command buttons, and a ListView tap handler passes the tapped voucher
 * to the view model's details command. DataTriggers on IsRegistrationNeeded disable refreshing and
 * hide the content while registration is pending.
 */
using System;
using System.Net.Http.Headers;
using System.Resources;
using static Bill.App;
using Bill.Controls;
using Bill.Controls.Navigation;
using Bill.Core;
using Bill.Models;
using Bill.Models.BonAchat;
using Bill.UI.Compte;
using Bill.UI.Compte.BonAchat.Cell;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Bill.CompteClienteAPIClient;
using static Bill.CompteClienteAPIClient.ClosestShops;

namespace Bill.UI.Compte
{
    /// <summary>
    /// Tab content page
    /// </summary>
    public partial class MonCompteView : TabContentView
    {
        public MonCompteView()
        {
            // The constructor only builds the controls; no BindingContext is set here, so every
            // binding below stays empty until one is assigned.
            BuildLayout();
        }

        private void BuildLayout()
        {
            var root = new Grid();

            var refreshView = new RefreshView();
            // TwoWay lets the RefreshView write true when the user pulls down, and lets the view
            // model write false to stop the spinner once RefreshCommand is done.
            refreshView.SetBinding(RefreshView.IsRefreshingProperty, nameof(MonCompteViewModel.IsRefreshing), BindingMode.TwoWay);
            refreshView.SetBinding(RefreshView.CommandProperty, nameof(MonCompteViewModel.RefreshCommand));
            // While IsRegistrationNeeded equals true the setter turns IsEnabled off; when the
            // value changes, the trigger withdraws its setter and IsEnabled returns to its earlier
            // value.
            var disabledWhenRegistering = new DataTrigger(typeof(RefreshView))
            {
                Binding = new Binding(nameof(MonCompteViewModel.IsRegistrationNeeded)),
                Value = true
            };
            disabledWhenRegistering.Setters.Add(new Setter { Property = VisualElement.IsEnabledProperty, Value = false });
            refreshView.Triggers.Add(disabledWhenRegistering);

            var content = new StackLayout();
            // Same condition as the refresh trigger, but this one hides the whole content stack
            // rather than disabling it.
            var hiddenWhenRegistering = new DataTrigger(typeof(StackLayout))
            {
                Binding = new Binding(nameof(MonCompteViewModel.IsRegistrationNeeded)),
                Value = true
            };
            hiddenWhenRegistering.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            content.Triggers.Add(hiddenWhenRegistering);

            var backButton = new Button { Text = "<" };
            backButton.SetBinding(VisualElement.IsVisibleProperty, nameof(MonCompteViewModel.CanGoBack));
            // Pops the page that hosts this view from its navigation stack; the button is shown
            // only while CanGoBack is true.
            backButton.Clicked += async (sender, e) => await Navigation.PopAsync();
            content.Children.Add(backButton);

            var firstNameLabel = new Label();
            // A dotted string path walks into the Compte object; unlike the nameof paths, a typo
            // here is not caught at compile time and simply leaves the label blank.
            firstNameLabel.SetBinding(Label.TextProperty, "Compte.FirstName");
            content.Children.Add(firstNameLabel);

            var card = new StackLayout();
            // A tap anywhere on the card runs GoToFullscreenCommand with the Compte object as its
            // parameter, as does a tap on the points label below.
            card.GestureRecognizers.Add(CreateFullscreenGesture());
            var cardNumber = new StackLayout { Orientation = StackOrientation.Horizontal };
            var cardNumberPart1 = new Label();
            cardNumberPart1.SetBinding(Label.TextProperty, nameof(MonCompteViewModel.CardNumberPart1));
            cardNumber.Children.Add(cardNumberPart1);
            var cardNumberPart2 = new Label();
            cardNumberPart2.SetBinding(Label.TextProperty, nameof(MonCompteViewModel.CardNumberPart2));
            cardNumber.Children.Add(cardNumberPart2);
            var cardNumberPart3 = new Label();
            cardNumberPart3.SetBinding(Label.TextProperty, nameof(MonCompteViewModel.CardNumberPart3));
            cardNumber.Children.Add(cardNumberPart3);
            card.Children.Add(cardNumber);
            var fidelityAmountLabel = new Label();
            fidelityAmountLabel.SetBinding(Label.TextProperty, "Compte.FidelityCardAmount");
            card.Children.Add(fidelityAmountLabel);
            content.Children.Add(card);

            var pointsLabel = new Label();
            // Binds FormattedText rather than Text, so the view model supplies a FormattedString
            // that can mix styles within one label.
            pointsLabel.SetBinding(Label.FormattedTextProperty, nameof(MonCompteViewModel.FormatedLabelAndPoints));
            pointsLabel.GestureRecognizers.Add(CreateFullscreenGesture());
            content.Children.Add(pointsLabel);

            var passbookButton = CreateMenuButton("Wallet", nameof(MonCompteViewModel.AskForPassbookCommand));
            passbookButton.SetBinding(VisualElement.IsVisibleProperty, nameof(MonCompteViewModel.IsPasskitCompatibleDevice));
            content.Children.Add(passbookButton);

            var vouchers = new StackLayout();
            vouchers.SetBinding(VisualElement.IsVisibleProperty, nameof(MonCompteViewModel.ShowVoucherList));
            // HasUnevenRows lets each CouponVoucherCell take its own height; taps are handled in
            // code by OnVoucherTapped rather than through a binding.
            var voucherList = new ListView
            {
                ItemTemplate = new DataTemplate(typeof(Bill.UI.Compte.BonAchat.Cell.CouponVoucherCell)),
                HasUnevenRows = true
            };
            voucherList.ItemTapped += OnVoucherTapped;
            voucherList.SetBinding(ListView.ItemsSourceProperty, nameof(MonCompteViewModel.CouponsVoucherList));
            // Visibility is bound to ShowVoucherList on both the list and its container.
            voucherList.SetBinding(VisualElement.IsVisibleProperty, nameof(MonCompteViewModel.ShowVoucherList));
            vouchers.Children.Add(voucherList);
            content.Children.Add(vouchers);

            var walletButton = CreateMenuButton("Portefeuille", nameof(MonCompteViewModel.GoToWalletCmd));
            walletButton.SetBinding(VisualElement.IsVisibleProperty, nameof(MonCompteViewModel.HasAccesToWallet));
            content.Children.Add(walletButton);

            var passJeunesButton = CreateMenuButton("Pass Jeunes", nameof(MonCompteViewModel.GoToPassJeunesCommand));
            // With TwoWay, any change to the button's IsVisible is also written back to
            // PassJeunesAvailable.
            passJeunesButton.SetBinding(VisualElement.IsVisibleProperty, nameof(MonCompteViewModel.PassJeunesAvailable), BindingMode.TwoWay);
            content.Children.Add(passJeunesButton);

            content.Children.Add(CreateMenuButton("Budget", nameof(MonCompteViewModel.GoToBudgetDashboardCommand)));
            content.Children.Add(CreateMenuButton("Historique des avantages", nameof(MonCompteViewModel.GoToAdvantagesHistoryCommand)));

            var ticketsButton = CreateMenuButton("Tickets et factures", nameof(MonCompteViewModel.GoToTicketsCommand));
            ticketsButton.SetBinding(VisualElement.IsVisibleProperty, nameof(MonCompteViewModel.HasTicketsAndInvoices));
            content.Children.Add(ticketsButton);

            content.Children.Add(CreateMenuButton("Données personnelles", nameof(MonCompteViewModel.ModifyPersonalDataCommand)));
            content.Children.Add(CreateMenuButton("Communication", nameof(MonCompteViewModel.GoToCommunicationCommand)));
            content.Children.Add(CreateMenuButton("Paramètres", nameof(MonCompteViewModel.ShowSettingsCommand)));

            refreshView.Content = new ScrollView { Content = content };
            root.Children.Add(refreshView);

            // Added to the same Grid cell after the RefreshView, so it is drawn on top and centred
            // over the content while PaiementMobileLoading is true.
            var paymentLoading = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            paymentLoading.SetBinding(ActivityIndicator.IsRunningProperty, nameof(MonCompteViewModel.PaiementMobileLoading), BindingMode.TwoWay);
            paymentLoading.SetBinding(VisualElement.IsVisibleProperty, nameof(MonCompteViewModel.PaiementMobileLoading));
            root.Children.Add(paymentLoading);

            Content = root;
        }

        /// <summary>
        /// Each call returns a new recognizer, since a gesture recognizer is attached to one view;
        /// its bindings resolve against the BindingContext that view passes down.
        /// </summary>
        private static TapGestureRecognizer CreateFullscreenGesture()
        {
            var gesture = new TapGestureRecognizer();
            gesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, nameof(MonCompteViewModel.Compte));
            gesture.SetBinding(TapGestureRecognizer.CommandProperty, nameof(MonCompteViewModel.GoToFullscreenCommand));
            return gesture;
        }

        /// <summary>
        /// Binds only Command; callers add their own IsVisible binding where a button depends on a
        /// view model flag.
        /// </summary>
        private static Button CreateMenuButton(string text, string commandPath)
        {
            var button = new Button { Text = text };
            button.SetBinding(Button.CommandProperty, commandPath);
            return button;
        }

        private void OnVoucherTapped(object sender, ItemTappedEventArgs e)
        {
            // The as-casts make the handler do nothing when the BindingContext is not a
            // MonCompteViewModel, and pass null when the item is not a Voucher, leaving CanExecute
            // to decide whether to run.
            var command = (BindingContext as MonCompteViewModel)?.GoToCouponsVoucherDetailsCommand;
            var voucher = e.Item as Voucher;
            if (command != null && command.CanExecute(voucher))
            {
                command.Execute(voucher);
            }

            // Clearing the selection keeps the tapped row from staying highlighted after
            // navigation.
            if (sender is ListView list)
            {
                list.SelectedItem = null;
            }
        }
    }
}
