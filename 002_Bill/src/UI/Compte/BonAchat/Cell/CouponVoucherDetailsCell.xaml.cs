using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.Compte.BonAchat.Cell
{
    /// <summary>
    /// A voucher's line in the voucher history: logo, origin, amount and validity; a tap runs
    /// SelectCommand with the voucher.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CouponVoucherDetailsCell : ContentView
    {
        public static readonly BindableProperty SelectCommandProperty = BindableProperty.Create(nameof(SelectCommand), typeof(ICommand), typeof(CouponVoucherDetailsCell));

        public ICommand SelectCommand
        {
            get => (ICommand)GetValue(SelectCommandProperty);
            set => SetValue(SelectCommandProperty, value);
        }

        public CouponVoucherDetailsCell()
        {
            InitializeComponent();
        }
    }
}
