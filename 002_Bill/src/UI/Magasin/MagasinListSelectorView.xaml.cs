using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Magasin
{
    /// <summary>
    /// Store search and list bound to a MagasinListSelectorViewModelBase (the hosting page's view
    /// model): a tapped row chooses that store.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MagasinListSelectorView : ContentView
    {
        public MagasinListSelectorView()
        {
            InitializeComponent();
        }

        private void MagasinTapped(object sender, ItemTappedEventArgs e)
        {
            MagasinsList.SelectedItem = null;
            (BindingContext as MagasinListSelectorViewModelBase)?.SelectMagasinCommand.Execute(e.Item);
        }
    }
}
