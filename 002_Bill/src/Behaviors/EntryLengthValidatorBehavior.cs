/*
 * Caps an Entry's text at MaxLength characters by restoring the previous text whenever a change
 * makes it longer.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Bill.Behaviors
{
    public class EntryLengthValidatorBehavior : Behavior<Entry>
    {
        public int MaxLength { get; set; }

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnEntryTextChanged;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.TextChanged -= OnEntryTextChanged;
        }

        private void OnEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = sender as Entry;

            // MaxLength defaults to 0, which rejects any non-empty text; with MaxLength 5, pasting
            // "abcdefg" over "abc" restores "abc".
            if (entry?.Text != null && entry.Text.Length > MaxLength)
            {
                // The handler is unsubscribed around the revert so that assigning Text does not
                // re-enter it.
                entry.TextChanged -= OnEntryTextChanged;
                entry.Text = e.OldTextValue;


                entry.TextChanged += OnEntryTextChanged;
            }
        }
    }
}
