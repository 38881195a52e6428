using Xamarin.Forms;

namespace Bill.UI.Magasin.Plan
{
    /// <summary>
    /// Chooses the marker drawn for an item of the plan: the searched landmark or a special point.
    /// </summary>
    public class PlanItemDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate MarkerRepereDataTemplate { get; set; }

        public DataTemplate MarkerSpecialPointDataTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
            => item is PlanViewModel.RepereMarker ? MarkerRepereDataTemplate : MarkerSpecialPointDataTemplate;
    }
}
