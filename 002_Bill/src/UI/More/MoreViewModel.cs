/*
 * Backs a menu screen that exposes four visibility flags and a set of navigation commands. Each
 * time the screen appears, OnAppearing calls Load to re-read the flags from the app context and
 * the ticketing service descriptor, so changes made elsewhere show on return. Most commands push
 * their target view model through the tab-level navigation service, while the fidelity card opens
 * as a modal. The scan command first awaits an access check and passes its result to the new view
 * model.
 */
using System;
using System.Threading.Tasks;
using Bill.Controls;
using Bill.Core;
using Bill.Models.Services;
using Bill.Services;
using Bill.Services.Statistics;
using Bill.UI.Compte;
using Bill.UI.Culturel;
using Bill.UI.Jeux;
using Bill.UI.Scan;
using Bill.UI.Settings;
using Xamarin.Forms;

namespace Bill.UI.More {
    public class MoreViewModel: ViewModelExtended {
        private bool _hasFidelityCard;
        private bool _canAccessBilleterie;
        private bool _canAccessGames;
        private bool _canAccessScan;
        
        public bool HasFidelityCard {
            get => _hasFidelityCard;
            set => Set(() => HasFidelityCard, ref _hasFidelityCard, value);
        }

        public bool CanAccessScan {
            get => _canAccessScan;
            set => Set(() => CanAccessScan, ref _canAccessScan, value);
        }

        public bool CanAccessGames {
            get => _canAccessGames;
            set => Set(() => CanAccessGames, ref _canAccessGames, value);
        }

        public bool CanAccessBilleterie {
            get => _canAccessBilleterie;
            set => Set(() => CanAccessBilleterie, ref _canAccessBilleterie, value);
        }

        /// <summary>
        /// Each getter builds a new command object on every read, so a binding gets a fresh
        /// instance each time it reads the property.
        /// </summary>
        public CommandAsync GoToInfoProduitCommand => new CommandAsync(GoToInfoProduitAsync);
        public Command GoToMyAccountCommand => new Command(GoToMyAccountAsync);
        public Command GoToGamesCommand => new Command(GoToGames);
        public Command GoToBilleterieCommand => new Command(GoToBilleterie);
        public Command GoToSettingsCommand => new Command(GoToSettings);
        public CommandAsync DisplayFidelityCardCommand => new CommandAsync(DisplayFidelityCardAsync);

        public MoreViewModel() : base(StatisticsInfo.Modules.None, NorlavexService.TrackView.None) { }

        public override void OnAppearing() {
            base.OnAppearing();
            Load();
        }

        private void Load() {
            // This flag follows whether an account is signed in, not whether a card number is set.
            HasFidelityCard = App.AppContext.CurrentAccount != null;
            CanAccessGames = App.AppContext.HasJeux;
            CanAccessBilleterie = ServiceDescriptor.BILLETTERIE.IsActivated();
            // Scan access is the inverse of IsMc18, so it is true whenever that flag is false.
            CanAccessScan = !App.AppContext.IsMc18;
        }

        async Task GoToInfoProduitAsync() {
            // The check finishes before navigation, so the pushed view model starts with CanScan
            // already set.
            bool canScan = await ScanView.CanAccessToScan();
            NavigationService.PushViewFromTabControl(new SuperScanViewModel {CanScan = canScan});
        }

        private void GoToMyAccountAsync() {
            NavigationService.PushViewFromTabControl<MonCompteViewModel>();
        }

        private void GoToBilleterie() {
            NavigationService.PushViewFromTabControl<BilletterieViewModel>();
        }

        private void GoToSettings() {
            NavigationService.PushViewFromTabControl<SettingsViewModel>();
        }

        private void GoToGames() {
            NavigationService.PushViewFromTabControl<JeuxViewModel>();
        }

        private Task DisplayFidelityCardAsync() {
            // The card number is read when the command runs, so the modal shows the value current
            // at that moment.
            var fullviewFidelityCard = new FullscreenFidelityCardViewModel {
                FidelityCardNumber = App.AppContext.FidelityCardNumber
            };

            return NavigationService.PushModal(fullviewFidelityCard, false, false);
        }
    }
}
