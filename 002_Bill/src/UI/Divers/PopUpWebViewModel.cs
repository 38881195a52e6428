/*
 * Holds the state of a web popup: its URL, title, loading flags and whether back/forward buttons
 * may show. If it is built without full internet access, the URL is held back and set by
 * OnAppearing once the connection returns. The page runs PageLoadedCmd after each navigation,
 * which clears the loading flags and copies the web view's history state. CanNavigate is derived
 * from that state and the nav-button switch, so every setter it depends on re-raises it.
 * ClosePopupScreen pops the modal, then runs the optional callback.
 */
using System;
using Bill.Controls;
using static Bill.Services.NorlavexService;
using Bill.Services.Statistics;
using static Bill.Tools.Messages.Msg;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Bill.UI.Divers
{
    public class PopUpWebViewModel : ViewModelExtended
    {
        /// <summary>
        /// Set only when the constructor sees no full internet access, and read only by OnAppearing
        /// while URL is still null.
        /// </summary>
        private string urlToShowAfterChangeConnection;

        public PopUpWebViewModel(string url, string title, StatisticsInfo.Modules statisticModuleKey, bool displayNavButton = true, Action onClosedAction = null)
            : base(statisticModuleKey, TrackView.None)
        {
            PageLoadedCmd = new Command(PageLoaded);

            ClosePopupCmd = new Command(ClosePopupScreen);

            IsLoaded = false;
            IsLoading = true;

            // In Xamarin.Essentials only NetworkAccess.Internet ranks above ConstrainedInternet,
            // so Unknown, None, Local and constrained access all hold the URL back.
            if (Connectivity.NetworkAccess > NetworkAccess.ConstrainedInternet)
                URL = url;
            else
            {
                IsLoaded = false;
                IsLoading = false;
                urlToShowAfterChangeConnection = url;
                NoConnectionNoData = true;
            }

            Title = title;
            DisplayNavButtom = displayNavButton;

            _onClosedAction = onClosedAction;
        }

        public Command PageLoadedCmd { get; set; }
        public Command ClosePopupCmd { get; set; }

        private bool _canGoBack;
        private bool _canGoForward;

        private string _title;
        private string _url;

        private bool _displayNavButtom;

        private Action _onClosedAction;

        public bool CanNavigate
        {
            // For example, with nav buttons enabled and a page to go back to this is true; with
            // DisplayNavButtom false it stays false whatever the history is.
            get { return _displayNavButtom && (_canGoBack || _canGoForward); }
        }

        public bool CanGoBack
        {
            get { return _canGoBack; }
            set
            {
                Set(() => CanGoBack, ref _canGoBack, value);
                // CanNavigate has no backing field, so its change must be raised by hand whenever
                // an input changes.
                RaisePropertyChanged(() => CanNavigate);
            }
        }

        public bool CanGoForward
        {
            get { return _canGoForward; }
            set
            {
                Set(() => CanGoForward, ref _canGoForward, value);
                RaisePropertyChanged(() => CanNavigate);
            }
        }

        public string Title
        {
            get { return _title; }
            set { Set(() => Title, ref _title, value); }
        }

        public string URL
        {
            get { return _url; }
            set { Set(() => URL, ref _url, value); }
        }

        public bool DisplayNavButtom
        {
            get { return _displayNavButtom; }
            set
            {
                Set(() => DisplayNavButtom, ref _displayNavButtom, value);
                RaisePropertyChanged(() => CanNavigate);
            }
        }

        public override void OnAppearing()
        {
            base.OnAppearing();

            if (!IsNetworkConnected)
            {
                NoConnectionNoData = true;
                Messenger.Default.Send(new DisplayStatusMessage(DisplayStatusMessage.GeneralMessage.NoConnexion, DisplayStatusMessage.Severity.Warning));
            }
            else
            {
                NoConnectionNoData = false;
                // A popup built offline loads its page once the connection is back.
                URL = URL ?? urlToShowAfterChangeConnection;
            }
        }

        void PageLoaded(object obj)
        {
            IsLoaded = true;
            IsLoading = false;
            // obj must be a WebView; the page passes the sender of its Navigated event.
            CanGoBack = ((WebView)obj).CanGoBack;
            CanGoForward = ((WebView)obj).CanGoForward;
        }

        public void ClosePopupScreen()
        {
            // The modal is removed before the callback runs, so the callback sees the page
            // underneath.
            NavigationService.PopModal(false, false, null);
            _onClosedAction?.Invoke();
        }
    }
}
