using Xamarin.Forms.Xaml;

namespace Bill.UI.FileAttente
{
    /// <summary>
    /// The store's queues and the user's tickets, in the groups FilesAttenteViewModel builds.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilesAttenteView : Controls.Navigation.TabContentView
    {
        public FilesAttenteView()
        {
            InitializeComponent();
        }
    }
}
