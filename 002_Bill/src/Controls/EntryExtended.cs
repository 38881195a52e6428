/*
 * Entry with a bindable error flag and a SelectionStart property that forwards to delegates
 * assigned from outside.
 */
using System;
using Xamarin.Forms;

namespace Bill.Controls
{
    public class EntryExtended : Entry
    {
        public bool IsError
        {
            get => (bool)GetValue(IsErrorProperty);
            set => SetValue(IsErrorProperty, value);
        }

        public Func<int> GetSelectionStart { get; set; }

        public Action<int> SetSelectionStart { get; set; }

        public static readonly BindableProperty IsErrorProperty =
            BindableProperty.Create(nameof(IsError), typeof(bool), typeof(EntryExtended), false);

        /// <summary>
        /// Both delegates must be assigned before use; reading or writing while one of them is null
        /// throws NullReferenceException.
        /// </summary>
        public int SelectionStart
        {
            get => GetSelectionStart.Invoke();
            set => SetSelectionStart.Invoke(value);
        }
    }
}
