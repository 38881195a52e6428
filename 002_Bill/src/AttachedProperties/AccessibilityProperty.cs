using Xamarin.Forms;

namespace Bill.AttachedProperties
{
    /// <summary>
    /// Put this class into your control and all view that derived from this control when they are
    /// created by DataTemplate binding.
    /// <para>
    /// VoiceOverProperty will set AutomationProperties.Name and AutomationProperties.IsInAccessibleTree.
    /// </para>
    /// </summary>
    public static class AccessibilityProperty
    {
        /// <summary>
        /// Attached string for the screen reader label; setting it also places the view in the
        /// accessible tree.
        /// </summary>
        public static readonly BindableProperty VoiceOverProperty =
            BindableProperty.CreateAttached("VoiceOver",
                                    typeof(string),
                                    typeof(View),
                                    string.Empty,
                                    propertyChanged: VoiceOverChanged);


        private static void VoiceOverChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (View) bindable;

            // Without this flag the platform reader may skip the view even when it has a name.
            view.SetValue(AutomationProperties.IsInAccessibleTreeProperty,true);
            view.SetValue(AutomationProperties.NameProperty,newValue);
            // An AutomationId set elsewhere is kept; the label only fills it when it is empty.
            // AutomationId can be set only once, so this stays the first value.
            if (string.IsNullOrEmpty(view.AutomationId))
            {
                view.AutomationId = (string)newValue;
            }
        }

        public static string GetVoiceOver(BindableObject view)
        {
            return (string)view.GetValue(VoiceOverProperty);
        }

        public static void SetVoiceOver(BindableObject view, string value)
        {
            view.SetValue(VoiceOverProperty, value);
        }
    }
}
