/*
 * Code-behind for a modal page that loads its XAML layout and passes false for both PageModal
 * constructor flags.
 */
using Bill.Controls;
using Bill.Controls.Navigation;
using Bill.Data;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.PCE
{
    public partial class EmailEncartementView : PageModal
    {
        public EmailEncartementView():base(false,false)
        {
            InitializeComponent();
        }
    }
}
