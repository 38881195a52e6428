using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Marche.Styles
{
    /// <summary>The market screens' colour and styles (merged by them).</summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MarcheStyles : ResourceDictionary
    {
        public MarcheStyles()
        {
            InitializeComponent();
        }
    }
}
