using Bill.Models.MaSelection;
using Xamarin.Forms;

namespace Bill.UI.MaSelection.Cells
{
    /// <summary>
    /// One article of the selection: photo, price and name (and a featured product's
    /// description); a tap opens its product sheet, its button adds it to the memo. Given a
    /// single-article sub-group, it shows that article.
    /// </summary>
    public partial class ArticleCell : Grid
    {
        public ArticleCell()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            if (BindingContext is SousGroupSingle single)
            {
                BindingContext = single.Item;
                return;
            }
            base.OnBindingContextChanged();
        }
    }
}
