/*
 * Tab-host view model registered under Modules.None that sets the app's IsInForeground flag on
 * every appearance except the first, after the base appearing work runs.
 */
using static Bill.Services.Statistics.StatisticsInfo;

namespace Bill.UI.ModeNormal
{
    public class MainTabControlViewModel : ViewModelExtended
    {
        private bool _isInitialized;

        public MainTabControlViewModel()
            : base(Modules.None)
        {
        }

        public override void OnAppearing()
        {
            base.OnAppearing();

            if (_isInitialized)
                App.AppContext.IsInForeground = true;

            _isInitialized = true;
        }
    }
}
