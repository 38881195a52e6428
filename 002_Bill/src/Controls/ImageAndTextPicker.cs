/*
 * Picker fed with ImageAndTextElement items that shows only each item's EditTextValue as its text.
 * A separate SelectedIndex bindable property, set to OneWayToSource, passes every selection change
 * in the base picker out to its binding.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Bill.Controls
{
    public class ImageAndTextPicker : Picker
    {
        public ImageAndTextPicker()
        {
            // Copies the base picker's index into the new property, which reports it to the bound
            // source.
            SelectedIndexChanged += (s, e) => SelectedIndex = ((Picker)this).SelectedIndex;
        }

        public new int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public List<ImageAndTextElement> ItemsSource
        {
            get => (List<ImageAndTextElement>)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(
            nameof(SelectedIndex),
            typeof(int),
            typeof(ImageAndTextPicker),
            -1,
            BindingMode.OneWayToSource);

        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            propertyName: nameof(ItemsSource),
            returnType: typeof(List<ImageAndTextElement>),
            declaringType: typeof(ImageAndTextPicker),
            defaultValue: new List<ImageAndTextElement>(),
            propertyChanged: CustomSourceChanged);

        private static void CustomSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var picker = (Picker)bindable;

            // Assigning null clears the items.
            var collection = (List<ImageAndTextElement>)newValue;

            // Only EditTextValue reaches the base picker's items; ImageName and PickerTextValue
            // are not used here.
            picker.ItemsSource = collection?.Select(j => j.EditTextValue).ToList();

            // Resets the selection to the first row on every source change; the resulting
            // SelectedIndexChanged event then updates the new SelectedIndex property.
            picker.SelectedIndex = 0;
        }
    }
}
