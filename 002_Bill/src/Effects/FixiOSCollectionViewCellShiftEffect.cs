/*
 * Declares a routing effect that resolves by name to a platform implementation, together with an
 * attached bool property that puts that effect on a view or takes it off. SetFixiOSCellShift
 * writes the property, and Xamarin.Forms then calls OnFixiOSCellShiftChanged, which edits the
 * view's Effects list. Setting true appends a new effect instance, and setting false removes a
 * matching one.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Bill.Effects
{
    public class FixiOSCollectionViewCellShiftEffect : RoutingEffect
    {
        public FixiOSCollectionViewCellShiftEffect() : base("STNamespace.FixiOSCollectionViewCellShiftEffect")
        {
        }
    }

    public static class CollectionViewFixProperties
    {
        /// <summary>
        /// The default is false and the change callback fires only when the value differs, so
        /// setting true twice in a row adds only one effect.
        /// </summary>
        public static readonly BindableProperty FixiOSCellShiftProperty = BindableProperty.Create("FixiOSCellShift",
            typeof(bool), typeof(CollectionViewFixProperties), false, BindingMode.OneWay,
            propertyChanged: OnFixiOSCellShiftChanged);

        public static bool GetFixiOSCellShift(BindableObject view)
        {
            return (bool)view.GetValue(FixiOSCellShiftProperty);
        }

        public static void SetFixiOSCellShift(BindableObject view, bool value)
        {
            view.SetValue(FixiOSCellShiftProperty, value);
        }

        private static void OnFixiOSCellShiftChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Bindables that are not a View are skipped, because only View exposes an Effects
            // collection.
            var view = bindable as View;
            if (view == null)
            {
                return;
            }

            bool attachEffect = (bool)newValue;

            if (attachEffect)
            {
                view.Effects.Add(new FixiOSCollectionViewCellShiftEffect());
            }
            else
            {
                // Only the first matching instance is removed; when none is attached, the list is
                // left unchanged.
                var toRemove = view.Effects.FirstOrDefault(e => e is FixiOSCollectionViewCellShiftEffect);
                if (toRemove != null)
                    view.Effects.Remove(toRemove);
            }
        }
    }
}
