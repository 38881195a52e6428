/*
 * Checks an Entry's text length against MinLength, MaxLength and IsMandatory when the Entry loses
 * focus or when ManualVerification is called, and shows the result on optional labels and an
 * EntryExtended error flag. Separately, any text change that exceeds a positive MaxLength is
 * reverted to the previous text.
 */
using System.Runtime.CompilerServices;
using Bill.Controls;
using Xamarin.Forms;

namespace Bill.Behaviors
{
    public class FieldLengthValidatorBehavior : BehaviorBase<Entry>
    {
        public int MaxLength { get; set; }
        public int MinLength { get; set; }
        public bool IsMandatory { get; set; }

        public string FieldLengthErrorMessage { get; set; }
        public string IsMandatoryErrorMessage { get; set; }

        public Label LabelDescription { get; set; }
        public Label LabelErrorMessage { get; set; }

        protected override void OnAttachedTo(Entry bindable)
        {
            bindable.Unfocused += Bindable_Unfocused;
            bindable.TextChanged += HandleTextChanged;
            base.OnAttachedTo(bindable);
        }

        private void Bindable_Unfocused(object sender, FocusEventArgs e)
        {
            ManualVerification((Entry)sender);
        }

        public void ManualVerification(Entry control)
        {
            string text = string.Empty;
            bool isValid = false;

            text = control.Text ?? string.Empty;
            // IsMandatory then overrules the result for empty text: with MinLength 0 a mandatory
            // field still fails when empty, and with MinLength 3 an optional field passes when
            // empty.
            isValid = text.Length >= MinLength;
            if (!IsMandatory && text.Length == 0) { isValid = true; }
            if (IsMandatory && text.Length == 0) { isValid = false; }
            // A MaxLength below 1 means no upper bound; otherwise the length must not exceed it,
            // so with MinLength 3 and MaxLength 10 both "ab" and an 11-character text fail.
            if (MaxLength >= 1) { isValid = isValid && text.Length < MaxLength + 1; }

            if (!isValid && LabelErrorMessage != null)
            {
                // The label keeps its last text when the input is valid; it is only hidden below.
                LabelErrorMessage.Text = FieldLengthErrorMessage;
            }

            Color color = isValid ? Color.Default : Color.Red;

            if (LabelDescription != null)
            {
                LabelDescription.TextColor = color;
            }

            if (LabelErrorMessage != null)
            {
                LabelErrorMessage.TextColor = color;
                LabelErrorMessage.IsVisible = !isValid;
            }

            if (control is EntryExtended)
            {
                ((EntryExtended)control).IsError = !isValid;
            }
        }

        private void HandleTextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = (Entry)sender;

            if (entry == null) { return; }

            if (entry.Text != null && MaxLength > 0 && entry.Text.Length > MaxLength)
            {
                // The handler is unsubscribed during the revert so the Text assignment does not
                // re-enter it.
                entry.TextChanged -= HandleTextChanged;
                entry.Text = e.OldTextValue;

                entry.TextChanged += HandleTextChanged;
            }
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            bindable.Unfocused -= Bindable_Unfocused;
            bindable.TextChanged -= HandleTextChanged;
        }
    }
}
