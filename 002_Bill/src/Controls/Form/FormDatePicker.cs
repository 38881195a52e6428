/*
 * Keeps a DatePicker and the nullable Date property in step in both directions. Picking a date
 * writes Date. Each change of Date runs Check, which writes the date back into the picker only
 * when the day differs, then recomputes IsValid and the error label.
 */
using System;
using Xamarin.Forms;

namespace Bill.Controls.Form
{
    /// <summary>
    /// A titled date of a form (a birth date): valid when the person is at least MinimumAge years
    /// old, otherwise MinimumAgeErrorMessage is shown under it.
    /// </summary>
    public class FormDatePicker : FormElement, IFormFocusable
    {
        public static readonly BindableProperty DateProperty = BindableProperty.Create(nameof(Date), typeof(DateTime?), typeof(FormDatePicker), null, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((FormDatePicker)bindable).Check());

        /// <summary>
        /// MaximumDate is fixed to the day the control is built, so no later day can be picked.
        /// </summary>
        readonly DatePicker _picker = new DatePicker { Format = "dd/MM/yyyy", MaximumDate = DateTime.Today };
        readonly Label _errorLabel = new Label { TextColor = Color.Red, IsVisible = false };
        bool _isValid = true;

        public DateTime? Date { get => (DateTime?)GetValue(DateProperty); set => SetValue(DateProperty, value); }

        public int MinimumAge { get; set; }

        public string MinimumAgeErrorMessage { get; set; }

        public bool IsValid
        {
            get => _isValid;
            private set
            {
                _isValid = value;
                OnPropertyChanged(nameof(IsValid));
            }
        }

        public FormDatePicker()
        {
            _picker.DateSelected += (sender, e) => Date = e.NewDate;
            var field = new StackLayout { Spacing = 2, Children = { _picker, _errorLabel } };
            SetRow(field, 1);
            SetMainControl(field);
        }

        void Check()
        {
            // Comparing first avoids writing the same day back into the picker. A null Date leaves
            // the picker showing its current day.
            if (Date.HasValue && _picker.Date != Date.Value.Date)
                _picker.Date = Date.Value.Date;
            // Example: with MinimumAge 18, a birth date that turned 18 years old yesterday gives a
            // date of yesterday, so the field is valid; a birth date one day later gives tomorrow,
            // so it is invalid. A null Date counts as valid, and MinimumAge 0 accepts any day that
            // can be picked.
            IsValid = !Date.HasValue || Date.Value.Date.AddYears(MinimumAge) <= DateTime.Today;
            // MinimumAge and MinimumAgeErrorMessage are plain properties, so changing them does
            // not run Check again; only the next change of Date applies them.
            _errorLabel.Text = MinimumAgeErrorMessage;
            _errorLabel.IsVisible = !IsValid;
        }

        public void FocusOverride() => _picker.Focus();
    }
}
