/*
 * A bottom tab bar registers with the navigation service and opens the Accueil tab at
 * construction. Each tab is a shared TabInfo that holds its root link and the list of links opened
 * under it. Tabs exposes nine of these as static singletons, and NavigateToTab asks the navigation
 * service to replace the current view with the given tab.
 */
using Bill.Services;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Bill.UI.TabControl
{
    public partial class TabControlBottom : Controls.Navigation.TabControlBase
    {
        public TabControlBottom()
        {
            InitializeComponent();

            // The content grid is assigned before the navigation service receives this control.
            GridContentView = GridContent;

            DependencyService.Get<NavigationService>().InitializeTabNavigation(this);

            DependencyService.Get<NavigationService>().ReplaceViewFromTabControl(Tabs.Accueil, false);
        }

        protected override VisualElement GetListeMemoButton()
        {
            return TabBar.GetListeMemoButton();
        }
    }

    public class TabInfo
    {
        public string RootLink { get; private set; }

        public bool IsOnFirstLine { get; internal set; }

        /// <summary>
        /// The list starts empty and is cleared whenever the root link changes, so links recorded
        /// under an old root do not remain.
        /// </summary>
        public List<string> NavigationLinks { get; private set; } = new List<string>();

        public TabInfo(string rootLink)
        {
            RootLink = rootLink;
        }

        internal void ChangeRootLink(string rootLink)
        {
            RootLink = rootLink;
            NavigationLinks.Clear();
        }
    }

    /// <summary>
    /// Five tabs set IsOnFirstLine to true, while Scan, MonCompte, Jeux and EspaceCulturel keep the
    /// default false. Each property returns the same instance, so any change to a tab is seen by
    /// every user.
    /// </summary>
    public static class Tabs
    {
        public static TabInfo Accueil { get; } = new TabInfo("acceuil") { IsOnFirstLine = true };

        public static TabInfo MesBons { get; } = new TabInfo("bons") { IsOnFirstLine = true };

        public static TabInfo Magasin { get; } = new TabInfo("magasin") { IsOnFirstLine = true };

        public static TabInfo Memo { get; } = new TabInfo("memo") { IsOnFirstLine = true };

        public static TabInfo More { get; } = new TabInfo("plus") { IsOnFirstLine = true };

        public static TabInfo Scan { get; } = new TabInfo("scan");

        public static TabInfo MonCompte { get; } = new TabInfo("compte");

        public static TabInfo Jeux { get; } = new TabInfo("jeux");

        public static TabInfo EspaceCulturel { get; } = new TabInfo("culturel");

        public static void NavigateToTab(this TabInfo tab, NavigationService navService)
        {
            // With a null service or tab the call does nothing and reports no error.
            if (navService == null || tab == null)
                return;

            navService.ReplaceViewFromTabControl(tab, false);
        }
    }
}
