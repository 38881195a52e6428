/*
 * Code-behind for a tab view. It keeps its binding context as a GrattageListViewModel and switches
 * the tab subtitle when a collapsible section hides or shows its content.
 */
using Bill.Controls;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Jeux.Grattage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GrattageListView : Controls.Navigation.TabContentView
    {
        public GrattageListView()
        {
            InitializeComponent();
            BindingContextChanged += GrattageListView_BindingContextChanged;
        }

        private GrattageListViewModel _viewmodel;
        private void GrattageListView_BindingContextChanged(object sender, EventArgs e)
        {
            // The cast throws if the binding context is any other type.
            _viewmodel = (GrattageListViewModel)BindingContext;
        }

        private void CollapsibleControl_ExpendedContentIsHiddenChanged(object sender, bool contentIsHidden)
        {
            if (contentIsHidden)
            {
                // Hidden content shows the unplayed-card count, e.g. 3 becomes "3 " plus the
                // resource text. This needs the binding context set first.
                SubTitle = _viewmodel.CountUnplayedCard + " " + Data.TextResources.Jeux_Grattage_SousTitreReduit;
            }
            else
            {
                SubTitle = App.AppContext.CurrentMagasin.Name;
            }
        }
    }
}
