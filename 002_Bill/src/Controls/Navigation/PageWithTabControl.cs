/*
 * Gives tab-hosting pages a back button that walks back through the current tab's view stack, and
 * otherwise returns to the home tab. The page hides its own nav bar, and the back handler always
 * reports the press as handled.
 */
using Bill.Services;
using static Bill.Tools.Messages.Msg;
using TabControl = Bill.UI.TabControl;
using Bill.UI.Home;
using GalaSoft.MvvmLight.Messaging;
using System.Linq;
using Xamarin.Forms;

namespace Bill.Controls.Navigation
{
    public class PageWithTabControl : PageExtended
    {
        public PageWithTabControl()
        {
            IsNavBarHidden = true;
        }

        protected override bool OnBackButtonPressed()
        {
            if (!base.OnBackButtonPressed())
            {
                NavigationService service = DependencyService.Get<NavigationService>();
                // A view pushed inside the current tab is popped first.
                if (service.HasViewFromTabControl())
                {
                    service.PopViewFromTabControl();
                    return true;
                }

                string viewType = DependencyService.Get<NavigationService>().GetCurrentTabControl().GetViews()?.FirstOrDefault()?.ToString();
                // With no views, or with HomeView at the bottom of the tab, the press is
                // swallowed; otherwise the tab bar is told to select Accueil and that tab's view
                // is shown.
                if (viewType == null || viewType == typeof(HomeView).ToString())
                    return true;
                Messenger.Default.Send<CurrentTabPageChangedMsg>(new CurrentTabPageChangedMsg() { Tab = TabControl.Tabs.Accueil });
                DependencyService.Get<NavigationService>().ReplaceViewFromTabControl(TabControl.Tabs.Accueil,false);
            }
            return true;
        }
        
    }
}
