/*
 * Code-behind that loads this SelectionPicker subclass's XAML through InitializeComponent.
 */
using Xamarin.Forms.Xaml;

namespace Bill.Controls.Form.Internal
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectionPickerControl : SelectionPicker
    {
        public SelectionPickerControl()
        {
            InitializeComponent();
        }
    }
}
