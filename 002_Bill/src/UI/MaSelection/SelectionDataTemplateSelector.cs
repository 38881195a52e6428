/*
 * Chooses the cell that each sub-group of the selection list is drawn with, by testing the item's
 * runtime type against the sub-group classes.
 */
using Bill.UI.MaSelection.Cells;
using Xamarin.Forms;

using Bill.Models.MaSelection;

namespace Bill.UI.MaSelection
{
    public class SelectionDataTemplateSelector : DataTemplateSelector
    {
        private DataTemplate _articlePhareTemplate;
        /// <summary>
        /// The backing fields are assigned on first read, so each DataTemplate is built once.
        /// </summary>
        private DataTemplate ArticlePhareTemplate => _articlePhareTemplate ?? (_articlePhareTemplate = new DataTemplate(typeof(ArticlePhareCell)));

        private DataTemplate _articleTemplate;
        private DataTemplate ArticleTemplate => _articleTemplate ?? (_articleTemplate = new DataTemplate(typeof(ArticleCell)));

        private DataTemplate _articleMultipleTemplate;
        private DataTemplate ArticleMultipleTemplate => _articleMultipleTemplate ?? (_articleMultipleTemplate = new DataTemplate(typeof(ListArticleCell)));


        /// <summary>
        /// A SousGroupPhare gets ArticlePhareCell and a SousGroupSingle gets ArticleCell. Any other
        /// item, such as a SousGroupMultiple, falls through to ListArticleCell.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is SousGroupPhare)
            {
                return ArticlePhareTemplate;
            }

            if (item is SousGroupSingle)
            {
                return ArticleTemplate;
            }

            return ArticleMultipleTemplate;

        }
    }
}
