/*
 * Drives the onboarding presentation carousel and its exit to store selection. Position tracks the
 * carousel page, and reaching page 5 enables CanSelectMagasin. On a device that DeviceInfoService
 * reports as a Galmetro device, the user picks a configuration from
 * ConfigurationSettings.ALL_CONFIGS; on any other device the production configuration is used. The
 * magasin command applies the chosen configuration and then, on the UI thread, either opens
 * OnBoardingSelectMagasinViewModel as the new root or sends a no-internet message.
 */
using Bill.Core;
using Bill.Data;
using Bill.Services;
using static Bill.Services.NorlavexService;
using Bill.Services.DeviceInfo;
using Bill.Services.Statistics;
using Bill.Tools.Framework;
using static Bill.Tools.Messages.Msg;
using GalaSoft.MvvmLight.Messaging;
using Microsoft.AppCenter.Analytics;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Bill.UI.OnBoarding
{
    public class OnBoardingPresentationViewModel : ViewModelExtended
    {
        private bool _isGalmetroDevice;
        private int _selectedIndex;
        private List<string> _availableConfigs;
        private int _position;

        /// <summary>
        /// True only on the last page (5), which is the value GoToLastView assigns.
        /// </summary>
        public bool CanSelectMagasin => Position == 5;
        /// <summary>
        /// The getter builds a new command on every read.
        /// </summary>
        public CommandAsync GoToMagasinSelectionCommand => new CommandAsync(GoToMagasinSelection);
        public Command GoToLastViewCommand => new Command(GoToLastView);

        public bool IsGalmetroDevice
        {
            get { return _isGalmetroDevice; }
            set { Set(() => IsGalmetroDevice, ref _isGalmetroDevice, value); }
        }

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set { Set(() => SelectedIndex, ref _selectedIndex, value); }
        }

        public List<string> AvailableConfigs
        {
            get { return _availableConfigs; }
            set { Set(() => AvailableConfigs, ref _availableConfigs, value); }
        }

        public int Position
        {
            get { return _position; }
            set
            {
                if (Set(() => Position, ref _position, value))
                {
                    // CanSelectMagasin is computed from Position, so bindings must be notified by
                    // hand; Set returns true only on a real change, so assigning the same page
                    // again raises nothing.
                    RaisePropertyChanged("CanSelectMagasin");
                }
            }
        }

        public string SelectedConfig
        {
            get
            {
                // Re-queries the device on every read and also updates IsGalmetroDevice, which can
                // raise a property change from inside a getter.
                IsGalmetroDevice = DependencyService.Get<DeviceInfoService>().IsGalmetroDevice();
                if (IsGalmetroDevice)
                {
                    // SelectedIndex indexes AvailableConfigs, so it must stay within 0..Count-1.
                    return AvailableConfigs[SelectedIndex];
                }
                return ConfigurationSettings.PRD_CONFIG;
            }
        }

        public OnBoardingPresentationViewModel() : base(StatisticsInfo.Modules.None, TrackView.None)
        {
            AvailableConfigs = ConfigurationSettings.ALL_CONFIGS;
            // Defaults to the last configuration; with three entries the index is 2.
            SelectedIndex = AvailableConfigs.Count - 1;
            IsGalmetroDevice = DependencyService.Get<DeviceInfoService>().IsGalmetroDevice();
        }

        private async Task GoToMagasinSelection()
        {
            // The configuration is chosen before the network check, so it is applied even when
            // navigation is then refused for lack of connection.
            ConfigurationSettings.SelectCurrentConfigAsync(SelectedConfig);
            ThreadHelper.InvokeOnUIThread(() =>
            {
                    if (IsNetworkConnected)
                    {
                        NavigationService.PushRoot<OnBoardingSelectMagasinViewModel>();
                    }
                    else
                    {
                        Messenger.Default.Send(new DisplayMsg(true) {Message = TextResources.Tuto_Presentation_PasInternet});
                    }
            });
        }

        private void GoToLastView()
        {
            Position = 5;
        }
    }
}
