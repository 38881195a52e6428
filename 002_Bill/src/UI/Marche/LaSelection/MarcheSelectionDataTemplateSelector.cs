/*
 * Picks one of two shared templates for each item of the market selection list.
 */
using Bill.UI.Marche.LaSelection.Cells;
using Xamarin.Forms;

namespace Bill.UI.Marche.LaSelection
{
    /// <summary>Category headers get the header cell, products the product cell.</summary>
    public class MarcheSelectionDataTemplateSelector : DataTemplateSelector
    {
        readonly DataTemplate _groupHeaderTemplate = new DataTemplate(typeof(MarcheSelectionGroupHeaderCell));
        readonly DataTemplate _productTemplate = new DataTemplate(typeof(MarcheSelectionCell));

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Anything that is not a category, including null, gets the product cell.
            return item is MarcheSelectionCategory ? _groupHeaderTemplate : _productTemplate;
        }
    }
}
