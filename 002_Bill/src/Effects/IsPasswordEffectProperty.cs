using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Bill.Effects
{
    /// <summary>
    /// Properties that allow a user to access effects quickly using XAML resources.
    /// </summary>
    public static class IsPasswordEffectProperty
    {
        /// <summary>
        /// Gets a bindable property that allows us to attach the effect.
        /// </summary>
        public static readonly BindableProperty IsPasswordProperty =
            BindableProperty.Create("IsPassword", typeof(bool), typeof(IsPasswordEntryEffect),
                false, BindingMode.OneWay, null, new BindableProperty.BindingPropertyChangedDelegate(OnIsActiveChanged));

        /// <summary>
        /// When the password effect property changes,
        /// we want to actually perform the logic that attaches it to the
        /// given <see cref="BindableObject" />.
        /// </summary>
        /// <param name="bindable">The <see cref="BindableObject" /> we are attaching our effect to.</param>
        /// <param name="oldValue">The old value of the property.</param>
        /// <param name="newValue">The new value of the property.</param>
        private static void OnIsActiveChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Only a View has an Effects collection, so any other bindable is ignored.
            var view = bindable as View;
            if (view == null)
            {
                return;
            }

            bool attachEffect = (bool)newValue;

            // A property-changed callback fires only when the value actually changes. Attach and
            // detach therefore alternate for a given view.
            if (attachEffect)
            {
                view.Effects.Add(new IsPasswordEntryEffect());
            }
            else
            {
                // The first effect of this type is found by type and removed; other effects on the
                // view are left in place.
                var toRemove = view.Effects.FirstOrDefault(e => e is IsPasswordEntryEffect);
                if (toRemove != null)
                    view.Effects.Remove(toRemove);
            }
        }

        /// <summary>
        /// Gets the is password property.
        /// </summary>
        /// <param name="view">The given target.</param>
        /// <returns>The Value of the Password Property.</returns>
        public static bool GetIsPassword(BindableObject view)
        {
            // This reads the attached value, which defaults to false.
            return (bool)view.GetValue(IsPasswordProperty);
        }

        /// <summary>
        /// Sets the is password property (used to attach and detach the effect).
        /// </summary>
        /// <param name="view">The target.</param>
        /// <param name="value">if set to <c>true</c>, attach the password effect.</param>
        public static void SetIsPassword(BindableObject view, bool value)
        {
            // Setting the value triggers OnIsActiveChanged, which attaches or detaches the effect.
            view.SetValue(IsPasswordProperty, value);
        }
    }
}
