/*
 * Builds the page control templates and holds app-wide static state: screen width, density, an app
 * context and two semaphores that each let one caller in at a time. Both template factories start
 * from the same two-row grid. The navigation bar goes in the auto-height top row. The no-data
 * placeholder, the page content and the status view are stacked in the lower row. Child order sets
 * drawing order, so later children appear on top. Each part is registered by name in a name scope
 * on the grid so page code can look it up.
 */
using System.Threading;
using Bill.Controls.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Bill
{
    public partial class App : Application
    {
        public static double ScreenWidth;
        public static double Density;
        public static AppContext AppContext;

        /// <summary>
        /// Serializes authentication requests
        /// </summary>
        public static SemaphoreSlim AuthenticationSemaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Serializes synchronisation of data waiting to be sent
        /// </summary>
        public static SemaphoreSlim DesyncSemaphore = new SemaphoreSlim(1, 1);

        #region Page templates

        /// <summary>
        /// Page template: navigation bar on top, page content with status view below,
        /// and a hidden placeholder shown when there is neither connection nor cache.
        /// </summary>
        internal ControlTemplate CreateNavigationPageTemplate()
        {
            // ControlTemplate runs this factory for every templated page, so each page gets its
            // own grid and child views rather than sharing instances.
            return new ControlTemplate(() =>
            {
                var grid = CreateTemplateGrid();

                // Starts hidden. It shares row 1 with the content and is added first, so anything
                // added later draws over it.
                var noConnectionNoCacheView = new NoDataToDisplayAfterError
                {
                    StyleId = "NoConnectionNoCacheView",
                    IsVisible = false
                };
                Grid.SetRow(noConnectionNoCacheView, 1);
                grid.Children.Add(noConnectionNoCacheView);

                // No explicit binding is set here, so the shown content comes from
                // ContentPresenter's default binding to the templated parent's Content.
                var contentPresenter = new ContentPresenter { StyleId = "ContentPresenter" };
                Grid.SetRow(contentPresenter, 1);
                grid.Children.Add(contentPresenter);

                // Start alignment keeps the status view at the top of row 1 as an overlay instead
                // of filling the row.
                var statusView = new ApplicationStatusView { VerticalOptions = LayoutOptions.Start };
                Grid.SetRow(statusView, 1);
                grid.Children.Add(statusView);

                // No row is set, so the bar sits in row 0, whose Auto height follows this
                // HeightRequest. The cast fails if the resource is missing or is not a double.
                var navView = new CustomNavView
                {
                    StyleId = "NavView",
                    HeightRequest = (double)Resources["NavBarHeight"]
                };
                grid.Children.Add(navView);

                // StyleId only mirrors these names; lookup by name goes through this scope.
                var nameScope = new NameScope();
                NameScope.SetNameScope(grid, nameScope);
                ((INameScope)nameScope).RegisterName("NoConnectionNoCacheView", noConnectionNoCacheView);
                ((INameScope)nameScope).RegisterName("ContentPresenter", contentPresenter);
                ((INameScope)nameScope).RegisterName("NavView", navView);

                return grid;
            });
        }

        /// <summary>
        /// Same as the navigation page template, the content being hidden while the placeholder
        /// is visible, plus a front content layer spanning the whole page.
        /// </summary>
        internal ControlTemplate CreateNavigationPageWithFrontContentTemplate()
        {
            return new ControlTemplate(() =>
            {
                var grid = CreateTemplateGrid();

                var noConnectionNoCacheView = new NoDataToDisplayAfterError
                {
                    StyleId = "NoConnectionNoCacheView",
                    IsVisible = false
                };
                Grid.SetRow(noConnectionNoCacheView, 1);
                grid.Children.Add(noConnectionNoCacheView);

                var contentPresenter = new ContentPresenter { StyleId = "ContentPresenter" };
                Grid.SetRow(contentPresenter, 1);
                contentPresenter.SetBinding(ContentPresenter.ContentProperty, new TemplateBinding("Content"));
                // The reversing converter ties the two together: when the placeholder's IsVisible
                // is true, the content's is false, and the reverse.
                contentPresenter.SetBinding(VisualElement.IsVisibleProperty, new Binding(
                    "IsVisible",
                    converter: (IValueConverter)Resources["BoolToReversedBoolConverter"],
                    source: noConnectionNoCacheView));
                grid.Children.Add(contentPresenter);

                var statusView = new ApplicationStatusView { VerticalOptions = LayoutOptions.Start };
                Grid.SetRow(statusView, 1);
                grid.Children.Add(statusView);

                var navView = new CustomNavView
                {
                    StyleId = "NavView",
                    HeightRequest = (double)Resources["NavBarHeight"]
                };
                grid.Children.Add(navView);

                // The ContentView itself lets touches pass through to what lies beneath, while
                // CascadeInputTransparent false keeps its children able to receive input.
                var frontContent = new ContentView
                {
                    StyleId = "FrontContent",
                    InputTransparent = true,
                    CascadeInputTransparent = false
                };
                // Spanning both rows and added last, this layer covers the nav bar and the
                // content.
                Grid.SetRowSpan(frontContent, 2);
                // The templated parent must expose a FrontContent property for this layer to show
                // anything.
                frontContent.SetBinding(ContentView.ContentProperty, new TemplateBinding("FrontContent"));
                grid.Children.Add(frontContent);

                var nameScope = new NameScope();
                NameScope.SetNameScope(grid, nameScope);
                ((INameScope)nameScope).RegisterName("NoConnectionNoCacheView", noConnectionNoCacheView);
                ((INameScope)nameScope).RegisterName("ContentPresenter", contentPresenter);
                ((INameScope)nameScope).RegisterName("NavView", navView);
                ((INameScope)nameScope).RegisterName("FrontContent", frontContent);

                return grid;
            });
        }

        /// <summary>
        /// Row 0 sizes to the nav bar, and row 1 keeps the default star height to take the rest.
        /// RowSpacing 0 leaves no gap between them.
        /// </summary>
        private Grid CreateTemplateGrid()
        {
            var grid = new Grid
            {
                RowSpacing = 0,
                BackgroundColor = (Color)Resources["TormeliaBackgroundColor"]
            };
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition());
            return grid;
        }

        #endregion
    }
}
