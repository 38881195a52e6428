/*
 * Holds the video URL for the popin and a command that pops the popin; it tracks no statistics
 * view (TrackView.None).
 */
using Bill.Services;
using Bill.Services.Statistics;
using Xamarin.Forms;

namespace Bill.UI.InfoProduit
{
    /// <summary>The popin playing a product's video.</summary>
    public class InfoProduitVideoPlayerViewModel : ViewModelExtended
    {
        public InfoProduitVideoPlayerViewModel(string url) : base(StatisticsInfo.Modules.InfoProduct, NorlavexService.TrackView.None)
        {
            Url = url;
        }

        public string Url { get; }

        /// <summary>
        /// Returns a new Command on each read.
        /// </summary>
        public Command CloseCommand => new Command(() => NavigationService.PopPopin());
    }
}
