/*
 * Shows a choice between keyed items and builds its input afresh whenever Items changes. Short
 * item sets get a SelectionPickerControl, and longer ones get a PickerControl fed with key/text
 * pairs. The new view replaces the earlier one in the layout and is registered through
 * SetMainControl, so it binds to Items and SelectedItem here.
 */
using Bill.Controls.Form.Internal;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Bill.Controls.Form
{
    public class FormSelectionPicker : FormElement
    {
        public static readonly BindableProperty ItemsProperty = BindableProperty.Create(nameof(Items), typeof(Dictionary<object, string>), typeof(FormSelectionPicker), null, BindingMode.OneWay, null, ItemsChanged);
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(FormSelectionPicker), null, BindingMode.TwoWay);
        /// <summary>
        /// This is separate from the base class's private field of the same name and tracks which
        /// view to remove on rebuild.
        /// </summary>
        private View _mainControl;
        private bool _isMandatory;

        public bool IsMandatory
        {
            get => _isMandatory;
            set
            {
                _isMandatory = value;
                // Each set to true with a non-empty title adds another star, so setting it twice
                // turns "Amount" into "Amount**".
                if (_isMandatory && !string.IsNullOrEmpty(Title))
                {
                    Title += "*";
                }

                OnPropertyChanged(nameof(IsMandatory));
            }
        }

        public Dictionary<object, string> Items
        {
            get => (Dictionary<object, string>)GetValue(ItemsProperty);
            set => SetValue(ItemsProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public int MinCharacterLargeAmountMode { get; set; } = 40;

        public FormSelectionPicker()
        {
            DisplayControl();
        }

        private static void ItemsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var fe = (FormSelectionPicker)bindable;
            fe.DisplayControl();
        }

        internal void DisplayControl()
        {
            // Null or empty items, as when the constructor runs, leave any current view in place.
            if (Items == null || !Items.Any())
            {
                return;
            }

            if (_mainControl?.Parent is Layout<View> oldLayout)
            {
                oldLayout.Children.Remove(_mainControl);
            }

            // Total text length plus two per item decides the mode: "Yes" and "No" give 3+2+4=9,
            // below the default 40, so the compact control is used.
            if (Items.Sum(item => item.Value.Length) + Items.Count * 2 < MinCharacterLargeAmountMode)
            {
                _mainControl = new SelectionPickerControl();
                SetMainControl(_mainControl);
            }
            else
            {
                var itemsSource = new List<KeyValuePair<object, string>>();
                
                // The blank first entry follows the IsMandatory value at the time of the last
                // rebuild, not later changes.
                if (!IsMandatory)
                {
                    itemsSource.Add(new KeyValuePair<object, string>(string.Empty, string.Empty));
                }
                itemsSource.AddRange(Items.ToList());

                _mainControl = new PickerControl
                {
                    ItemsSource = itemsSource
                };

                // A selection made before the rebuild is carried into the new picker only when one
                // is already set.
                if (SelectedItem != null)
                {
                    ((PickerControl)_mainControl).SetSelectedIndex(SelectedItem);
                }

                // Each items change replaces the earlier input with a new one.
                SetMainControl(_mainControl);
            }
        }
    }
}
