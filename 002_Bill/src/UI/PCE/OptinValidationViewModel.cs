/*
 * Backs an opt-in confirmation popup: toggling the check enables validation, and validating posts
 * Payload to the opt-in service, closes the popup and raises Validated. A failed post shows an
 * error and leaves the popup open for another try. Payload must be set before validation runs.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Bill.Core;
using Bill.Data;
using Bill.Helpers;
using Bill.Models.PCE;
using Bill.Models.Services;
using Bill.Services;
using Bill.Services.Http;
using Bill.Services.Statistics;
using Bill.Tools.Framework;
using Xamarin.Forms;

namespace Bill.UI.PCE
{
    public class OptinValidationViewModel : ViewModelExtended
    {
        private string _title;

        /// <summary>
        /// Raised only after a successful post, once the popup has been popped.
        /// </summary>
        public EventHandler Validated;

        public Command ValidateCommand { get; }
        public Command CheckCommand => new Command(Check);
        public Command ClosePopupCommand => new Command(ClosePopup);
        public SetOptinPayload Payload { get; set; }
        public bool IsCheck { get; set; }

        public string Title
        {
            get { return _title; }
            set { Set(() => Title, ref _title, value); }
        }

        public OptinValidationViewModel() : base(StatisticsInfo.Modules.Account)
        {
            // Starts unchecked, so ValidateCommand stays disabled until Check runs.
            IsCheck = false;
            ValidateCommand = new CommandAsync(Validate, CanValidate);
        }

        private async Task Validate()
        {
            try
            {
                ThreadHelper.InvokeOnUIThread(() => IsLoading = true);

                await DependencyService.Get<HttpService>()
                    .Post<GenericResponse>(ServiceDescriptor.PCE_SET_OPTIN, Payload, null, true);
                
                ThreadHelper.InvokeOnUIThread(() => IsLoading = false);
                ClosePopup();
                Validated?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception e)
            {
                // The exception detail is not shown; the user only sees these fixed texts.
                MessageHelper.DisplayError(TextResources.Jeux_Reglement_ErreurTitre,
                                           TextResources.Jeux_Reglement_ErreurDescription);
                ThreadHelper.InvokeOnUIThread(() => IsLoading = false);
            }
        }

        private bool CanValidate()
        {
            return IsCheck;
        }

        private void Check()
        {
            IsCheck = !IsCheck;
            // IsCheck is an auto-property that raises nothing itself, so the notification is sent
            // here, and ChangeCanExecute makes the validate button pick up the new state.
            RaisePropertyChanged(() => IsCheck);
            ValidateCommand.ChangeCanExecute();
        }

        private void ClosePopup()
        {
            NavigationService.PopPopin();
        }
    }
}
