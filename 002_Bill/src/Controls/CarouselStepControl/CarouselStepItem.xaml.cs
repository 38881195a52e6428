using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.Controls.CarouselStepControl
{
    /// <summary>
    ///    Button of the carousel control view
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarouselStepItem : Button
    {
        /// <summary>
        /// Look and bindings (label, colours, TapCommand with the bound item as parameter) come
        /// from the XAML.
        /// </summary>
        public CarouselStepItem()
        {
            InitializeComponent();
        }
    }
}
