/*
 * A modal form for editing a billing address object that is passed in and changed directly. The
 * form can save or roll back the edits. The constructor keeps a shallow copy as a snapshot and
 * then listens to the live object's property changes. On each change it rechecks the postal code
 * and refreshes whether the save command can run. Saving broadcasts BillingAddressChanged with the
 * edited object and pops the modal. Closing broadcasts a fresh copy of the snapshot instead, and
 * asks for confirmation first if the address differs from it.
 */
using System;
using System.ComponentModel;
using Bill.Data;
using Bill.Helpers;
using Bill.Models.Tickets;
using static Bill.Services.NorlavexService;
using Bill.Services.Statistics;
using Bill.Tools.Messages;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;

namespace Bill.UI.Tickets
{
    public class BillAddressFormViewModel : ViewModelExtended
    {
        private Coordonnees _originalBillAddress;
        private Coordonnees _billAddress;
        private bool _isPostalCodeValid;

        public Command UpdateBillAddressCommand { get; private set; }

        public Command CloseCommand => new Command(Close);

        public string PageSubTitle { get; set; }

        public Coordonnees BillAddress
        {
            get => _billAddress;
            set => Set(() => BillAddress, ref _billAddress, value);
        }

        public bool IsPostalCodeValid
        {
            get => _isPostalCodeValid;
            set => Set(() => IsPostalCodeValid, ref _isPostalCodeValid, value);
        }


        public BillAddressFormViewModel(Coordonnees adress) : base(StatisticsInfo.Modules.Tickets, TrackView.None)
        {
            // The snapshot is taken before any edit so that Close can compare against it and
            // restore it; being shallow, it shares any nested references.
            _originalBillAddress = adress.ShallowCopy();
            UpdateBillAddressCommand = new Command(UpdateBillAddress, CanExecuteUpdateBillAddress);

            BillAddress = adress;
            BillAddress.PropertyChanged += BillAddressPropertyChanged;
            // Runs once up front so the flag matches the starting value before the user edits
            // anything.
            CheckPostalCode();
        }

        private void BillAddressPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CheckPostalCode();
            // Without this, the save button would keep the enabled state computed at construction.
            UpdateBillAddressCommand.ChangeCanExecute();
        }

        private void Close()
        {
            Action closeAction = () =>
            {
                // Detach from the edited object before replacing BillAddress, so the handler does
                // not stay attached to it.
                BillAddress.PropertyChanged -= BillAddressPropertyChanged;
                BillAddress = _originalBillAddress.ShallowCopy();
                Messenger.Default.Send(new Msg.BillingAddressChanged {BillAddress = BillAddress});
                NavigationService.PopModal();
            };
            if (BillAddress.Equals(_originalBillAddress))
            {
                closeAction.Invoke();
                return;
            }

            MessageHelper.DisplayConfirmation(
                TextResources.Ticket_SaisieAdresse_FermetureTitre,
                TextResources.Ticket_SaisieAdresse_FermetureDescription,
                r => { if (r) closeAction.Invoke(); });
        }

        private void CheckPostalCode()
        {
            IsPostalCodeValid = PostalCodeHelper.Validate(BillAddress.BillCP, true);
        }

        private bool CanExecuteUpdateBillAddress()
        {
            // BillCP must be exactly five characters; a null BillCP gives null, which is not equal
            // to 5, so the check fails.
            return BillAddress != null
                   && !string.IsNullOrWhiteSpace(BillAddress.BillCity)
                   && BillAddress.BillCP?.Length == 5
                   && !string.IsNullOrWhiteSpace(BillAddress.BillName)
                   && !string.IsNullOrWhiteSpace(BillAddress.BillAddress);
        }

        private void UpdateBillAddress()
        {
            Messenger.Default.Send(new Msg.BillingAddressChanged {BillAddress = BillAddress});
            NavigationService.PopModal();
        }
    }
}
