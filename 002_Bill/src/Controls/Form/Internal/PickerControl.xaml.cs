/*
 * Code-behind for a picker whose binding context must be a FormSelectionPicker and whose items are
 * key/text pairs. When the model's SelectedItem changes, the matching pair is selected and its
 * text is shown in FrontElement. When the user picks a pair, its key is written back to the model
 * and its text is shown. The ItemsSource setter passes the list straight to the inner picker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.Controls.Form.Internal
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PickerControl
    {
        private System.Collections.IList _itemSource;
        private FormSelectionPicker _formSelectionPicker;
        
        public System.Collections.IList ItemsSource 
        {
            get 
            {
                return _itemSource;
            }
            set
            {
                this._itemSource = value;
                this.PickerElement.ItemsSource = this._itemSource;
            }
        }
        
        public PickerControl()
        {
            InitializeComponent();
        }
        
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // A direct cast, so a binding context of any other type throws here.
            this._formSelectionPicker = (FormSelectionPicker)BindingContext;
            
            // Removing before adding keeps a single subscription when the same model is set as
            // binding context again.
            this._formSelectionPicker.PropertyChanged -= this.OnBindingContextPropertyChanged;
            this._formSelectionPicker.PropertyChanged += this.OnBindingContextPropertyChanged;
        }
        
        private void OnBindingContextPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == nameof(_formSelectionPicker.SelectedItem))
            {
                this.SetSelectedIndex(this._formSelectionPicker.SelectedItem);
            }
        }
        
        public void SetSelectedIndex(object selectedItem)
        {
            // Requires the inner picker's source to be a List of object/string pairs; pairs are
            // matched on Key.Equals, and no match gives a default pair whose Value is null, so the
            // front text is cleared.
            var comparisons = (List<KeyValuePair<object, String>>)this.PickerElement.ItemsSource;
            
            this.PickerElement.SelectedItem = comparisons.FirstOrDefault(association => association.Key.Equals(selectedItem));
            
            this.FrontElement.Text = this.PickerElement.SelectedItem is KeyValuePair<object, String> current ? current.Value : null;
        }
        
        private void HandleSelectedIndexChanged(object sender, EventArgs e)
        {
            // Picks made before a binding context is set are ignored.
            if(this._formSelectionPicker is null)
            {
                return;
            }
            
            if(!(this.PickerElement.SelectedItem is KeyValuePair<object, String> selected))
            {
                return;
            }
            
            this._formSelectionPicker.SelectedItem = selected.Key;
            this.FrontElement.Text = selected.Value;
        }
    }
}
