/*
 * Constructs the result view by loading its declared layout when created.
 */
namespace Bill.UI.Jeux.Weko
{
    public partial class WekoResultView : global::Bill.Controls.Navigation.TabContentView
    {
        public WekoResultView()
        {
            // Named child elements are only set after this call.
            InitializeComponent();
        }
    }
}
