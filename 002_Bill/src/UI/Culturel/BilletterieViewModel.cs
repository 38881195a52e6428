/*
 * View model for a ticketing tab that shows a web page and tracks whether it has loaded. On
 * appearing with a network connection, it marks the page as loading and sets URL to the
 * BILLETTERIE service descriptor's request URL, passed through UrlHelper.UrlEncode. Without a
 * connection, it sets NoConnectionNoData and broadcasts a no-connection warning. The view runs
 * PageLoadedCmd once navigation completes, which switches the flags to loaded.
 */
using System;
using System.Threading.Tasks;
using Bill.Data;
using Bill.Models.Services;
using Bill.Services;
using Bill.Services.Http;
using Bill.Services.Statistics;
using static Bill.Tools.Messages.Msg;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;

namespace Bill.UI.Culturel
{
    public class BilletterieViewModel : ViewModelExtended
    {
        private string _url;
        public Command PageLoadedCmd { get; set; }

        private string _magasin;
        public string Magasin
        {
            get => _magasin;
            private set => Set(() => Magasin, ref _magasin, value);
        }

        public string URL
        {
            get => _url;
            set => Set(() => URL, ref _url, value);
        }

        public BilletterieViewModel() : base(StatisticsInfo.Modules.Culturel, NorlavexService.TrackView.Billetterie)
        {
            // The command is built without a CanExecute predicate, so the view's CanExecute check
            // always passes.
            PageLoadedCmd = new Command(PageLoaded);
        }

        void PageLoaded()
        {
            IsLoaded = true;
            IsLoading = false;
        }

        public override async Task OnAppearingAsync()
        {
            if (IsNetworkConnected)
            {
                // The flags are reset before URL changes, so the loading state shows until the
                // view's navigation callback runs PageLoaded.
                IsLoaded = false;
                IsLoading = true;
                URL = UrlHelper.UrlEncode(await ServiceDescriptor.BILLETTERIE.GetRequestUrl());
            }
            else
            {
                NoConnectionNoData = true;
                Messenger.Default.Send(new DisplayStatusMessage(
                    DisplayStatusMessage.GeneralMessage.NoConnexion,
                    DisplayStatusMessage.Severity.Warning));
            }
        }
    }
}
