/*
 * Code-behind for a modal page that only loads its compiled XAML and adds no logic of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Bill.Controls;
using Bill.Controls.Navigation;
using Bill.Core;
using Bill.Core.Collections;
using Bill.Data;
using Bill.Models.Liste;
using Bill.Tools;
using Bill.Tools.Framework;
using Bill.UI.Coupons;

namespace Bill.UI.ListeMemo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListeMemoReorderView : PageModal
    {
        /// <summary>
        /// Passes false for both flags of the PageModal base constructor.
        /// </summary>
        public ListeMemoReorderView() : base(false, false)
        {
            InitializeComponent();

        }
    }
}
