/*
 * Main tabbed page that exposes its latest instance statically, so other code can lay views over
 * the whole application through the root grid.
 */
using Bill.Controls.Navigation;
using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.TabControl
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MainTabControlView : PageWithTabControl
	{
		internal static MainTabControlView Current { get; private set; }

        public MainTabControlView()
        {
			// Each new instance replaces the previous one as Current, even if InitializeComponent
			// then throws.
			Current = this;
            InitializeComponent();
        }

		internal void AddApplicationTopMostView(View view)
		{
			GridRoot.Children.Add(view);
		}

		internal void RemoveApplicationTopMostView(View view)
		{
			GridRoot.Children.Remove(view);
		}
	}
}
