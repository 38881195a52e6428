/*
 * Content view exposing two bindable flags for its XAML to bind to: whether the paperless receipt
 * option is available, and whether it is active.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.PCE
{
    /// <summary>
    /// The paperless receipt choice, shown only when the card offers it.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TicketDematView : ContentView
    {
        public static readonly BindableProperty IsTicketDematAvailableProperty = BindableProperty.Create(nameof(IsTicketDematAvailable), typeof(bool), typeof(TicketDematView), false);
        /// <summary>
        /// Unlike the availability flag, this one binds TwoWay by default, so a change made through
        /// the view flows back to the bound source; both flags start false.
        /// </summary>
        public static readonly BindableProperty IsTicketDematActiveProperty = BindableProperty.Create(nameof(IsTicketDematActive), typeof(bool), typeof(TicketDematView), false, BindingMode.TwoWay);

        public bool IsTicketDematAvailable
        {
            get => (bool)GetValue(IsTicketDematAvailableProperty);
            set => SetValue(IsTicketDematAvailableProperty, value);
        }

        public bool IsTicketDematActive
        {
            get => (bool)GetValue(IsTicketDematActiveProperty);
            set => SetValue(IsTicketDematActiveProperty, value);
        }

        public TicketDematView()
        {
            InitializeComponent();
        }
    }
}
