/*
 * Validates an Entry's text as an email address when the Entry loses focus or when
 * ManualVerification is called, and shows the result on optional labels, on an EntryExtended error
 * flag and through the OnIsValidChanged event. Setting IsValid drives all of that display through
 * IsValidChanged. The behavior must be attached before ManualVerification runs, because that
 * method reads the stored Entry.
 */
using System;
using Bill.Controls;
using Bill.Helpers;
using Xamarin.Forms;

namespace Bill.Behaviors
{
    public class EmailValidatorBehavior : BehaviorBase<Entry>
    {
        public event EventHandler<bool> OnIsValidChanged;

        public bool IsValid
        {
            get => isValid;
            set
            {
                isValid = value;
                // Runs on every assignment, even when the value is unchanged, so each verification
                // repaints the labels and raises the event.
                IsValidChanged();
            }
        }

        public bool IsRequired { get; set; }
        public string EmailErrorMessage { get; set; }
        public string MandatoryErrorMessage { get; set; }
        public Label LabelDescription { get; set; }
        public Label LabelErrorMessage { get; set; }

        private bool isValid;
        private Entry _targetEntry;

        protected override void OnAttachedTo(Entry bindable)
        {
            _targetEntry = bindable;
            bindable.Unfocused += Bindable_Unfocused;

            base.OnAttachedTo(bindable);
        }

        private void Bindable_Unfocused(object sender, FocusEventArgs e)
        {
            ManualVerification();
        }

        public void ManualVerification()
        {
            string text = _targetEntry.Text;
            // Blank text passes only when the field is not required; any other text must pass
            // MailHelper.Validate, which receives an empty string instead of null.
            IsValid = (!IsRequired && string.IsNullOrWhiteSpace(text)) || MailHelper.Validate(text ?? string.Empty);
        }

        private void IsValidChanged()
        {
            var text = _targetEntry.Text;

            if (LabelErrorMessage != null)
            {
                // The message text is chosen only on failure: blank input gets the mandatory
                // message and other input gets the format message.
                if (!IsValid && string.IsNullOrWhiteSpace(text))
                {
                    LabelErrorMessage.Text = MandatoryErrorMessage;

                }
                else if (!IsValid)
                {
                    LabelErrorMessage.Text = EmailErrorMessage;
                }
            }

            Color color = IsValid ? Color.Default : Color.Red;

            if (LabelDescription != null)
            {
                LabelDescription.TextColor = color;
            }

            if (LabelErrorMessage != null)
            {
                LabelErrorMessage.TextColor = color;
                LabelErrorMessage.IsVisible = !IsValid;
            }

            if (_targetEntry is EntryExtended entryExtended)
            {
                entryExtended.IsError = !IsValid;
            }
            OnIsValidChanged?.Invoke(this, IsValid);
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.Unfocused -= Bindable_Unfocused;
            base.OnDetachingFrom(bindable);
        }
    }
}
