/*
 * Turns ItemsSource, a map from key to label, into one Button per entry inside a wrapping
 * FlexLayout, and keeps each key in its button's CommandParameter. A new ItemsSource rebuilds
 * every button, while a new SelectedItem only recolours them. A click writes SelectedItem, and its
 * change callback then does the recolouring, so selections from the two-way binding and from taps
 * follow the same path.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Bill.Controls.Form
{
    /// <summary>
    /// A short choice shown as a row of buttons, one per item; a tap selects the item's key, and a
    /// tap on the selected item clears it unless the choice is mandatory.
    /// </summary>
    public class SelectionPicker : FlexLayout
    {
        public static readonly BindableProperty IsMandatoryProperty = BindableProperty.Create(nameof(IsMandatory), typeof(bool), typeof(SelectionPicker), false);
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SelectionPicker), null, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((SelectionPicker)bindable).ShowSelection());
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(Dictionary<object, string>), typeof(SelectionPicker), null,
            propertyChanged: (bindable, oldValue, newValue) => ((SelectionPicker)bindable).BuildItems());

        public bool IsMandatory { get => (bool)GetValue(IsMandatoryProperty); set => SetValue(IsMandatoryProperty, value); }

        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }

        public Dictionary<object, string> ItemsSource { get => (Dictionary<object, string>)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }

        public SelectionPicker()
        {
            Wrap = FlexWrap.Wrap;
        }

        void BuildItems()
        {
            // The old buttons are dropped together with their click handlers. A null ItemsSource
            // leaves the layout empty.
            Children.Clear();
            foreach (var item in ItemsSource ?? new Dictionary<object, string>())
            {
                var button = new Button { Text = item.Value, CommandParameter = item.Key, Margin = new Thickness(0, 0, 8, 8) };
                button.Clicked += (sender, e) =>
                    SelectedItem = Equals(SelectedItem, item.Key) && !IsMandatory ? null : item.Key;
                Children.Add(button);
            }
            // Runs after building so that a SelectedItem set before the items arrived is shown.
            ShowSelection();
        }

        void ShowSelection()
        {
            foreach (var button in Children.OfType<Button>())
            {
                // The static Equals compares by value, so a boxed int key matches an equal boxed
                // int that comes from the view model.
                var selected = Equals(button.CommandParameter, SelectedItem);
                button.BackgroundColor = selected ? (Color)Application.Current.Resources["TormeliaPrimaryColor"] : Color.White;
                button.TextColor = selected ? Color.White : Color.Black;
            }
        }
    }
}
