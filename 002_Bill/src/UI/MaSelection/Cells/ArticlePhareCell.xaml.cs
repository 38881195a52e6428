using Xamarin.Forms;

namespace Bill.UI.MaSelection.Cells
{
    /// <summary>The featured products of a sub-group, one under the other with their description.</summary>
    public partial class ArticlePhareCell : StackLayout
    {
        public ArticlePhareCell()
        {
            InitializeComponent();
        }
    }
}
