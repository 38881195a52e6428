/*
 * Picks the DataTemplate for each tab page by the type of its view model: selection, advice or
 * recipes.
 */
using Xamarin.Forms;

namespace Bill.UI.Marche
{
    public class MarketTemplateSelector : DataTemplateSelector
    {
        public DataTemplate MarketOffersTemplate { get; set; }
        public DataTemplate MarketAdviceTemplate { get; set; }
        public DataTemplate MarketRecipesTemplate { get; set; }

        public MarketTemplateSelector()
        {
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is LaSelection.MarcheSelectionViewModel)
                return MarketOffersTemplate;
            if (item is MarcheConseilsViewModel)
                return MarketAdviceTemplate;
            if (item is MarcheRecettesViewModel)
                return MarketRecipesTemplate;

            // Any other item type falls back to the offers template.
            return MarketOffersTemplate;
        }
    }
}
