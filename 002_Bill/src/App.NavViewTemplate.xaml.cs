/*
 * Builds a page control template: a two-row grid whose auto-sized top row holds a CustomNavView
 * and whose second row shows the page's content through a ContentPresenter, with both registered
 * by name in the grid's name scope.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Bill.ViewModels;
using Bill.Controls.Navigation;
using Newtonsoft.Json;
using Bill.Services;
using Xamarin;

using Xamarin.Forms.Xaml;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace Bill
{
    public partial class App : Xamarin.Forms.Application
    {
        public enum SocialNetworkType { UNKNOWN, FACEBOOK, INSTAGRAM, PINTEREST, TWITTER };

        private ControlTemplate CreateNavViewTemplate()
        {
            // The factory runs each time the template is applied, so every templated page gets its
            // own grid, presenter and nav view.
            return new ControlTemplate(() =>
            {
                var contentPresenter = new ContentPresenter { StyleId = "ContentPresenter" };
                var navView = new CustomNavView { StyleId = "NavView" };

                var grid = new Grid
                {
                    RowSpacing = 0,
                    BackgroundColor = (Color)this.Resources["TormeliaBackgroundColor"]
                };

                var nameScope = new NameScope();
                NameScope.SetNameScope(grid, nameScope);
                ((INameScope)nameScope).RegisterName("ContentPresenter", contentPresenter);
                ((INameScope)nameScope).RegisterName("NavView", navView);

                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition());

                Grid.SetRow(contentPresenter, 1);
                grid.Children.Add(contentPresenter);

                // Reading a missing resource key throws, and the cast requires the resource to be
                // a double.
                navView.HeightRequest = (double)this.Resources["NavBarHeight"];
                navView.VerticalOptions = LayoutOptions.Start;
                // With no row set, navView stays in row 0, so the Auto row takes its requested
                // height.
                grid.Children.Add(navView);

                return grid;
            });
        }
    }
}
