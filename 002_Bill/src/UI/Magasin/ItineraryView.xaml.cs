/*
 * Code-behind for a modal page whose layout and bindings come from its compiled XAML; the class
 * adds no behaviour of its own.
 */
using Bill.Controls.Navigation;
using Bill.Data;
using Bill.Models.Magasin;
using Bill.Services;
using Bill.Services.Statistics;
using Bill.Tools.Framework;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.PlatformConfiguration.TizenSpecific;
using Xamarin.Forms.Xaml;
using static System.Net.Mime.MediaTypeNames;

namespace Bill.UI.Magasin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItineraryView : PageModal
    {
        public ItineraryView() : base(false, false)
        {
            // Builds the XAML-declared elements, so named elements are only usable after this
            // call.
            InitializeComponent();
        }
    }
}
