/*
 * View model for an account tutorial, exposing image, title and message strings for a highlight,
 * registered under the Account statistics module with TrackView.None.
 */
using static Bill.Services.NorlavexService;
using Bill.Services.Statistics;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;

namespace Bill.UI.Compte
{
    public class AccounTutorialViewModel : ViewModelExtended
    {
        public string ImageSourceHighlight { get; internal set; }
        public string TitleHighlight { get; internal set; }
        public string MessageHighlight { get; internal set; }

        public AccounTutorialViewModel() :
            base(StatisticsInfo.Modules.Account, TrackView.None)
        {
            
        }
    }
}
