using System;
using Bill.Models.Home;
using Bill.Services;
using Bill.Services.Statistics;
using Xamarin.Forms;

namespace Bill.UI.Home.HomeNews
{
    public class NewsPopupViewModel : ViewModelExtended
    {
        public News News { get; set; }

        public Command NavigateToNewsCommand => new Command(NavigateToNews);
        public Command CloseCommand => new Command(ClosePopin);
        public NewsPopupViewModel() : base(StatisticsInfo.Modules.None, NorlavexService.TrackView.None)
        {

        }

        private void NavigateToNews(object obj)
        {
            try
            {

            // Any failure to open the link, including a null or malformed UrlNavigation, is
            // swallowed so the popup stays open; once opened, the popup closes.
            Device.OpenUri(new Uri(this.News.UrlNavigation));
            this.NavigationService.PopPopin();
            }
            catch (Exception e)
            {

            }

        }

        private void ClosePopin(object obj)
        {
            // Closing only pops the popup; nothing is recorded about whether the news link was
            // opened.
            this.NavigationService.PopPopin();
        }



    }
}
