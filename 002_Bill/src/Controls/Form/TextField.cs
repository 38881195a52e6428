using System.Collections.Generic;
using System.Windows.Input;
using Bill.Helpers;
using Xamarin.Forms;

namespace Bill.Controls.Form
{
    /// <summary>
    /// A titled text entry of a form. It is valid when it is filled (or optional and empty),
    /// between MinLenght and MaxLength characters, a well-formed e-mail for the e-mail keyboard,
    /// and CustomValidation (the screen's own rule) is not false; the check runs when the entry
    /// loses focus or on CheckValidationAndUpdateView, and an invalid field shows its title in
    /// red and FieldLengthErrorMessage under the entry.
    /// </summary>
    public class TextField : FormElement, IFormFocusable
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(TextField), null, BindingMode.TwoWay);
        public static readonly BindableProperty IsPasswordProperty = BindableProperty.Create(nameof(IsPassword), typeof(bool), typeof(TextField), false);
        public static readonly BindableProperty KeyboardProperty = BindableProperty.Create(nameof(Keyboard), typeof(Xamarin.Forms.Keyboard), typeof(TextField), Xamarin.Forms.Keyboard.Default);
        public static readonly BindableProperty MaxLengthProperty = BindableProperty.Create(nameof(MaxLength), typeof(int), typeof(TextField), int.MaxValue);
        public static readonly BindableProperty ReturnCommandProperty = BindableProperty.Create(nameof(ReturnCommand), typeof(ICommand), typeof(TextField));
        public static readonly BindableProperty MinLenghtProperty = BindableProperty.Create(nameof(MinLenght), typeof(int), typeof(TextField), 0);

        readonly Entry _entry = new Entry();
        readonly Label _errorLabel = new Label { TextColor = Color.Red, IsVisible = false };
        bool _isValid = true;

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }

        public bool IsPassword { get => (bool)GetValue(IsPasswordProperty); set => SetValue(IsPasswordProperty, value); }

        public Xamarin.Forms.Keyboard Keyboard { get => (Xamarin.Forms.Keyboard)GetValue(KeyboardProperty); set => SetValue(KeyboardProperty, value); }

        public int MaxLength { get => (int)GetValue(MaxLengthProperty); set => SetValue(MaxLengthProperty, value); }

        public ICommand ReturnCommand { get => (ICommand)GetValue(ReturnCommandProperty); set => SetValue(ReturnCommandProperty, value); }

        public int MinLenght { get => (int)GetValue(MinLenghtProperty); set => SetValue(MinLenghtProperty, value); }

        public bool IsMandatory { get; set; }

        public string FieldLengthErrorMessage { get; set; }

        public string PlaceholderOnFocus { get; set; }

        /// <summary>The screen's own rule (a phone number…); null when it has none.</summary>
        public bool? CustomValidation { get; set; }

        /// <summary>Behaviors of the entry itself (length limits, focus chaining…).</summary>
        public IList<Behavior> EntryBehaviors => _entry.Behaviors;

        public bool IsValid
        {
            get => _isValid;
            private set
            {
                _isValid = value;
                OnPropertyChanged(nameof(IsValid));
            }
        }

        public TextField()
        {
            _entry.SetBinding(Entry.TextProperty, nameof(Text));
            _entry.SetBinding(Entry.IsPasswordProperty, nameof(IsPassword));
            _entry.SetBinding(InputView.KeyboardProperty, nameof(Keyboard));
            _entry.SetBinding(InputView.MaxLengthProperty, nameof(MaxLength));
            _entry.SetBinding(Entry.ReturnCommandProperty, nameof(ReturnCommand));
            _entry.Focused += (sender, e) => _entry.Placeholder = PlaceholderOnFocus;
            _entry.Unfocused += (sender, e) =>
            {
                _entry.Placeholder = null;
                CheckValidationAndUpdateView();
            };

            var field = new StackLayout { Spacing = 2, Children = { _entry, _errorLabel } };
            SetRow(field, 1);
            SetMainControl(field);
        }

        public void CheckValidationAndUpdateView()
        {
            var text = Text ?? string.Empty;
            IsValid = string.IsNullOrWhiteSpace(text)
                ? !IsMandatory
                : text.Length >= MinLenght && text.Length <= MaxLength
                  && (Keyboard != Xamarin.Forms.Keyboard.Email || MailHelper.Validate(text))
                  && CustomValidation != false;
            _errorLabel.Text = FieldLengthErrorMessage;
            _errorLabel.IsVisible = !IsValid && !string.IsNullOrEmpty(FieldLengthErrorMessage);
        }

        public void FocusOverride() => _entry.Focus();

        public new bool Focus() => _entry.Focus();
    }
}
