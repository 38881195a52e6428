/*
 * Shows a waiting screen while a caller-supplied upload function runs, then routes on its result.
 * When the page appears, a one-second timer starts swapping the loader text by elapsed time. At
 * the same time the page awaits LoadingFunction, which must be assigned before then. A successful
 * result leads to the success, update-identity or failed screen, each pushed in place of this one.
 * Any other result shows an error and pops back.
 */
using Bill.Controls.Navigation;
using Bill.Data;
using Bill.Helpers;
using Bill.Models.Compte.PassJeunes;
using Bill.Models.Services;
using Bill.Services;
using Bill.Services.Http;
using Bill.Services.Statistics;
using static Bill.Tools.Messages.Msg;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using static Bill.Services.NorlavexService;

namespace Bill.UI.Compte.PassJeunes
{
    public class WaitingKYCResponseViewModel : ViewModelExtended
    {
        /// <summary>
        /// Thresholds in seconds: under 10 shows step one, 10 to under 20 step two, 20 or more step
        /// three. For example, 15 seconds gives step two.
        /// </summary>
        private const int PartOne = 10; //Means 10 seconds -> Cf. One
        private const int PartTwo = 20; //More -> Two

        /// <summary>
        /// Set at construction, so elapsed time counts from when the view model was created, not
        /// from appearing.
        /// </summary>
        private DateTime _viewLoadedDateTime = DateTime.Now;

        private string _loaderText = TextResources.PassJeunes_AttenteIdentite_EtapeUn;

        /// <summary>
        /// Receives the view model's cancellation token. Its result decides the next screen.
        /// </summary>
        public Func<CancellationToken, Task<GenericResponse<UploadIdentityResponse>>> LoadingFunction { get; set; }

        public string LoaderText
        {
            get => _loaderText;
            set => Set(() => LoaderText, ref _loaderText, value);
        }

        private double _fakeProgress;

        public double FakeProgress
        {
            get => _fakeProgress;
            set => Set(() => FakeProgress, ref _fakeProgress, value);
        }

        public WaitingKYCResponseViewModel() : base(StatisticsInfo.Modules.PassJeunes, TrackView.None)
        {
        }

        public override async Task OnAppearingAsync()
        {
            // Started before the await so the loader text keeps changing while the upload is
            // pending.
            Device.StartTimer(TimeSpan.FromSeconds(1), UpdateFakeProgress);
            var result = await LoadingFunction?.Invoke(ViewModelCancellationToken);

            // A null result and an unsuccessful one both take the error branch.
            if (result != null && result.IsSuccessfull())
            {
                switch (result.Data.ResponseStatus)
                {
                    case UploadIdentityResponse.UploadIdentityResponseStatus.Ok:
                        {
                            App.AppContext.CurrentAccount.CurrentPassJeunesStatus = Models.Compte.AccountPersonalData.PassJeunesStatus.Enrolled;
                            Messenger.Default.Send(new CurrentAccountUpdatedMsg());
                            await NavigationService.Push<SuccessIdentityViewModel>(NavigationService.NavigationOptions.RemoveCurrentFromNavigationStack);
                            break;
                        }

                    // The detected identity goes to UpdateIdentityViewModel, whose command posts
                    // it and enrols the account.
                    case UploadIdentityResponse.UploadIdentityResponseStatus.OkWithUpdate:
                        {
                            var viewModel = new UpdateIdentityViewModel(result.Data.DetectedIdentity);
                            await NavigationService.Push(viewModel, NavigationService.NavigationOptions.RemoveCurrentFromNavigationStack);
                            break;
                        }

                    // Every other status lands here. The status name is passed as the "ResultCase"
                    // parameter.
                    default:
                        {
                            var viewModel = new FailedIdentityViewModel();
                            viewModel.AddParameter("ResultCase",result.Data.ResponseStatus.ToString());
                            await NavigationService.Push(viewModel, NavigationService.NavigationOptions.RemoveCurrentFromNavigationStack);
                            break;
                        }
                }
            }
            else
            {
                // The description depends on connectivity at the moment of failure.
                MessageHelper.DisplayError(TextResources.Commun_PopUp_Oups, IsNetworkConnected ? TextResources.Commun_ErreurInattendue_Description : TextResources.Commun_PasDeConnexion_Description);
                await NavigationService.PopBackInNavigationPage();
            }
        }

        private bool UpdateFakeProgress()
        {
            var lapseTime = (DateTime.Now - _viewLoadedDateTime).TotalSeconds;

            if(lapseTime < PartOne)
            {
                LoaderText = TextResources.PassJeunes_AttenteIdentite_EtapeUn;
            }
            else if (lapseTime < PartTwo)
            {
                LoaderText = TextResources.PassJeunes_AttenteIdentite_EtapeDeux;
            }
            else
            {
                LoaderText = TextResources.PassJeunes_AttenteIdentite_EtapeTrois;
            }

            // Returning false stops Device.StartTimer from repeating, so ticks continue until the
            // view model's token is cancelled.
            return !ViewModelCancellationToken.IsCancellationRequested;
        }
    }
}
