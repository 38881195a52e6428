/*
 * Turns off item selection on a ListView through an attached IsSelectable flag, which defaults to
 * true. Setting it to false adds a routing effect and hooks a tap handler that clears SelectedItem
 * after each tap. The effect's platform side is found by a name built from the effects namespace.
 * Setting the flag back to true removes the first such effect found and unhooks the handler.
 */
using System.Linq;
using Bill.Effects;
using Xamarin.Forms;

namespace Bill.AttachedProperties
{
    public static class ListViewExtraProperties
    {
        public static readonly BindableProperty IsSelectableProperty = 
            BindableProperty.CreateAttached("IsSelectable", 
                typeof(bool), 
                typeof(ListViewDisableSelectionEffect), 
                true, propertyChanged: IsSelectableChanged);

        public static bool GetIsSelectable(BindableObject view)
        {
            return (bool)view.GetValue(IsSelectableProperty);
        }

        public static void SetIsSelectable(BindableObject view, bool value)
        {
            view.SetValue(IsSelectableProperty, value);
        }

        private static void IsSelectableChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Bindables that are not a ListView are ignored, so nothing is added or removed for
            // them.
            if (!(bindable is ListView listView))
                return;

            if (!(bool)newValue)
            {
                listView.Effects.Add(new ListViewDisableSelectionEffect());
                // Add if no selectable
                listView.ItemTapped -= Handle_ItemTapped;
                // The handler is removed before it is added, so setting false again still leaves a
                // single subscription.
                listView.ItemTapped += Handle_ItemTapped;
            }
            else
            {
                var effect = listView.Effects.FirstOrDefault(e => e is ListViewDisableSelectionEffect);
                if (effect != null)
                    listView.Effects.Remove(effect);

                // Clean selectable
                listView.ItemTapped -= Handle_ItemTapped;
            }
        }

        private static void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // A tap with no item leaves the selection as it is.
            if (e.Item == null) return;
            ((ListView)sender).SelectedItem = null;
        }
    }

    /// <summary>
    /// Remove selection notion on listview cells.
    /// Add this effect on a listview to remove selection background and plateform specificity.
    /// </summary>
    public class ListViewDisableSelectionEffect : RoutingEffect
    {
        public ListViewDisableSelectionEffect() : base($"{EffectsConfiguration.EffectsNamespace}.ListViewDisableSelectionEffect")
        {
        }
    }
}
