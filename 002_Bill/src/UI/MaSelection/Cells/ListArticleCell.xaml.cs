using Xamarin.Forms;

namespace Bill.UI.MaSelection.Cells
{
    /// <summary>The articles of a sub-group of several, side by side.</summary>
    public partial class ListArticleCell : ScrollView
    {
        public ListArticleCell()
        {
            InitializeComponent();
        }
    }
}
