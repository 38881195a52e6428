/*
 * Drives a page that shows a web address for creating a fidelity card, or for resetting the secret
 * code once ShowForgetView is set to true. On appearing, it either warns about a missing
 * connection and sets NoConnectionNoData, or enters the loading state and publishes Url.
 * PageLoadedCommand reverses the loading flags when it runs. Because Url is copied from _urlToLoad
 * only in OnAppearing, ShowForgetView must be set before the page appears to take effect.
 */
using Bill.Core;
using Bill.Data;
using Bill.Services;
using static Bill.Services.NorlavexService;
using Bill.Services.Statistics;
using Bill.Tools.Messages;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;
using DisplayStatusMessage = Bill.Tools.Messages.Msg.DisplayStatusMessage;

namespace Bill.UI.Compte
{
    public class CreateFidelityCardViewModel : ViewModelExtended
    {

        /// <summary>
        /// Default target. Only ShowForgetView replaces it.
        /// </summary>
        private string _urlToLoad = "https://secure.retailer.example/secure/client/creation";

        private string _url;

        public Command PageLoadedCommand { get; set; }

        public string Url
        {
            get => _url;
            set => Set(() => Url, ref _url, value);
        }
        
        /// <summary>
        /// Write-only. Setting it to false does not restore the creation address once the reset
        /// address was chosen.
        /// </summary>
        public bool ShowForgetView
        {
            set
            {
                if (value)
                    _urlToLoad = "https://secure.retailer.example/secure/client/reinit-code-secret";
            }
        }

        public CreateFidelityCardViewModel() : base(StatisticsInfo.Modules.Account, TrackView.None)
        {
            PageLoadedCommand = new Command(this.PageLoaded);
        }

        public override void OnAppearing()
        {
            base.OnAppearing();

            if (!IsNetworkConnected)
            {
                Messenger.Default.Send(new DisplayStatusMessage(DisplayStatusMessage.GeneralMessage.NoConnexion, DisplayStatusMessage.Severity.Warning));
                NoConnectionNoData = true;
            }
            else
            {
                IsLoaded = false;
                IsLoading = true;

                // Url is assigned again on every appearance while connected.
                Url = _urlToLoad;
            }
        }

        private void PageLoaded()
        {
            IsLoaded = true;
            IsLoading = false;
        }
    }
}
