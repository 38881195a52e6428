/*
 * Collects four yes/no consent answers for one card-creation step, each starting unanswered as a
 * null bool?, and enables validation only once all four are answered. Each setter, on a real
 * change, re-raises IsMissingValue and asks ValidatePCECommand to re-check CanValidatePCE, so the
 * button follows the form. Validation writes the answers into the shared CreationCardPayload and
 * pushes the password step with that same payload, while going back pops the navigation page.
 */
using System.Linq.Expressions;
using System.Threading.Tasks;
using Bill.Core;
using Bill.Data;
using Bill.Models.Compte;
using Bill.Services;
using static Bill.Services.NorlavexService;
using Bill.Services.Statistics;
using static Bill.Tools.Messages.Msg;
using GalaSoft.MvvmLight.Messaging;

namespace Bill.UI.CreationFid
{
    public class PCEStepViewModel : ViewModelExtended
    {
        bool? _isOptinSmsActive;
        public bool? IsOptinSmsActive
        {
            get
            {
                return _isOptinSmsActive;
            }

            set
            {
                // Set returns true only when the value differs, so re-selecting the same answer
                // does not refresh the dependents.
                if (Set(() => IsOptinSmsActive, ref _isOptinSmsActive, value))
                {
                    RaisePropertyChanged(() => IsMissingValue);
                    ValidatePCECommand.ChangeCanExecute();
                }
            }
        }

        bool? _isOptinMailActive;
        public bool? IsOptinMailActive
        {
            get
            {
                return _isOptinMailActive;
            }

            set
            {
                if (Set(() => IsOptinMailActive, ref _isOptinMailActive, value))
                {
                    RaisePropertyChanged(() => IsMissingValue);
                    ValidatePCECommand.ChangeCanExecute();
                }
            }
        }
        bool? _isOptinComActive;
        public bool? IsOptinComActive
        {
            get
            {
                return _isOptinComActive;
            }

            set
            {
                if (Set(() => IsOptinComActive, ref _isOptinComActive, value))
                {
                    RaisePropertyChanged(() => IsMissingValue);
                    ValidatePCECommand.ChangeCanExecute();
                }
            }
        }
        bool? _isTicketDematActive;
        public bool? IsTicketDematActive
        {
            get
            {
                return _isTicketDematActive;
            }

            set
            {
                if (Set(() => IsTicketDematActive, ref _isTicketDematActive, value))
                {
                    RaisePropertyChanged(() => IsMissingValue);
                    ValidatePCECommand.ChangeCanExecute();
                }
            }
        }

        /// <summary>
        /// True while any answer is still null; for example, with three answers chosen and
        /// TicketDemat unset it is true, so validation stays disabled.
        /// </summary>
        public bool IsMissingValue =>
            !IsOptinSmsActive.HasValue
            || !IsOptinMailActive.HasValue
            || !IsOptinComActive.HasValue
            || !IsTicketDematActive.HasValue;

        /// <summary>
        /// Must be assigned before ValidatePCE runs, since that method writes into it directly and
        /// forwards it to the next step.
        /// </summary>
        public CreationCardPayload CreationCardPayload;

        public CommandAsync GoBackCommand => new CommandAsync(GoBackAsync);
        public CommandAsync ValidatePCECommand { get; private set; }

        public PCEStepViewModel()
            : base(StatisticsInfo.Modules.CreationFid, TrackView.None)
        {
            // Built once here so the ChangeCanExecute calls from the setters reach the same
            // instance the view binds to.
            ValidatePCECommand = new CommandAsync(ValidatePCE, CanValidatePCE);
        }

        bool CanValidatePCE()
        {
            return !IsMissingValue;
        }

        Task ValidatePCE()
        {
            // When offline, a warning banner is shown and the payload is left untouched, so the
            // user stays on this step.
            if (!IsNetworkConnected)
            {
                Messenger.Default.Send(new DisplayStatusMessage(TextResources.Commun_Bandeau_PasInternet, DisplayStatusMessage.Severity.Warning));
                return Task.CompletedTask;
            }

            // Reached through the command, whose CanValidatePCE keeps it disabled until all four
            // answers have values, so .Value has something to read.
            CreationCardPayload.IsOptinComActive = IsOptinComActive.Value;
            CreationCardPayload.IsOptinMailActive = IsOptinMailActive.Value;
            CreationCardPayload.IsOptinSmsActive = IsOptinSmsActive.Value;
            CreationCardPayload.IsOptinTicketDematActive = IsTicketDematActive.Value;

            // The next step receives the same payload object, carrying these answers forward.
            PasswordStepViewModel vm = new PasswordStepViewModel()
            {
                CreationCardPayload = CreationCardPayload
            };

            return NavigationService.Push(vm, NavigationService.NavigationOptions.Default);
        }

        Task GoBackAsync()
        {
            // Leaves this page without writing anything into the payload.
            return NavigationService.PopBackInNavigationPage();
        }
    }
}
