using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Bill
{
    public partial class App
    {
        /// <summary>
        /// Builds the content of one of the app's control templates (declared in Styles.xaml.cs)
        /// with the matching factory of App.PageTemplates / App.NavViewTemplate.
        /// </summary>
        abstract class TemplateLoader
        {
            public object[] parentValues;
            public App root;

            protected abstract ControlTemplate Create();

            public object LoadDataTemplate() => ((IDataTemplate)Create()).LoadTemplate();
        }

        /// <summary>A tab screen: nav bar, content, no-data panel, status banner.</summary>
        class TabContentViewWithNavbarLoader : TemplateLoader
        {
            protected override ControlTemplate Create() => root.CreateNavigationPageTemplate();
        }

        /// <summary>A modal page: as a tab screen, plus the front layer for popups.</summary>
        class ModalTemplateLoader : TemplateLoader
        {
            protected override ControlTemplate Create() => root.CreateNavigationPageWithFrontContentTemplate();
        }

        /// <summary>Any other page: nav bar above the content.</summary>
        class PageExtendedTemplateLoader : TemplateLoader
        {
            protected override ControlTemplate Create() => root.CreateNavViewTemplate();
        }
    }
}
