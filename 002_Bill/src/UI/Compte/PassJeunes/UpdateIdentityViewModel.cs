/*
 * Lets the user submit an identity object to the pass enrolment endpoint. It then mirrors the
 * result onto the shared current account. The command posts the identity, marks the account as
 * enrolled and copies gender, last name and birth date onto it. It then broadcasts an
 * account-updated message and pushes the success screen. The loading flag is raised before the
 * request and always cleared in the finally block.
 */
using Bill.Controls.Navigation;
using Bill.Core;
using Bill.Data;
using Bill.Helpers;
using Bill.Models.Compte.PassJeunes;
using Bill.Models.Services;
using Bill.Services;
using Bill.Services.Http;
using static Bill.Services.NorlavexService;
using Bill.Services.Statistics;
using Bill.Tools.Framework;
using static Bill.Tools.Messages.Msg;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Bill.UI.Compte.PassJeunes
{
    public class UpdateIdentityViewModel : ViewModelExtended
    {
        private PassJeunesIdentity _userIdentity;

        /// <summary>
        /// Each read of these properties builds a new command instance.
        /// </summary>
        public Command CloseModalCommand => new Command(CloseModal);
        public CommandAsync UpdateIdentityAndEnrollCommand => new CommandAsync(UpdateIdentityAndEnroll);

        public PassJeunesIdentity UserIdentity
        {
            get => _userIdentity;
            set => Set(() => UserIdentity, ref _userIdentity, value);
        }

        public UpdateIdentityViewModel(PassJeunesIdentity userIdentity) : base(StatisticsInfo.Modules.PassJeunes, TrackView.None)
        {
            UserIdentity = userIdentity;
        }

        private void CloseModal()
        {
            NavigationService.PopModal();
        }

        private async Task UpdateIdentityAndEnroll()
        {
            try
            {
                // Returning here still runs the finally block, so IsLoading is set to false even
                // though it was never raised.
                if (!IsNetworkConnected)
                {
                    MessageHelper.DisplayError(TextResources.Commun_PopUp_Desole, TextResources.Commun_PasDeConnexion_Description);
                    return;
                }
                ThreadHelper.InvokeOnUIThread(() => IsLoading = true);

                var payload = new UpdateIdentityPassJeunesPayload()
                {
                    Identity = UserIdentity
                };

                // The response body is not inspected. If this call throws, the account fields
                // below stay unchanged and the exception propagates after the finally block runs.
                await DependencyService.Get<HttpService>().Post<GenericResponse<string>>(ServiceDescriptor.PASS_JEUNES_UPDATE_IDENTITY_AND_ENROLL, payload);

                // The local account is only changed after the post completes, so subscribers to
                // the message below see the new status and identity together.
                App.AppContext.CurrentAccount.CurrentPassJeunesStatus = Models.Compte.AccountPersonalData.PassJeunesStatus.Enrolled;
                App.AppContext.CurrentAccount.GenderCode = UserIdentity.GenderCode;
                App.AppContext.CurrentAccount.LastName = UserIdentity.LastName;
                App.AppContext.CurrentAccount.BirthDate = UserIdentity.BirthDate;

                Messenger.Default.Send(new CurrentAccountUpdatedMsg());
                await NavigationService.Push<SuccessIdentityViewModel>(NavigationService.NavigationOptions.RemoveCurrentFromNavigationStack);
            }
            finally
            {
                ThreadHelper.InvokeOnUIThread(() => IsLoading = false);
            }
        }
    }
}
