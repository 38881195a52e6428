/*
 * Wraps the date picker so that a bound date can be empty: NullableDate holds the bindable value,
 * which may be null, while the inherited Date always holds some date to display. UpdateDate copies
 * NullableDate into Date. OnPropertyChanged copies Date back into NullableDate only while the
 * control has focus, so Date writes made while it is unfocused do not overwrite the nullable
 * value. When the control gains focus with no date set, the picker moves to a default date thirty
 * years before the day the control was created.
 */
using System;
using Xamarin.Forms;

namespace Bill.Controls
{
    public class DatePickerExtended : DatePicker
    {
        public bool IsError
        {
            get => (bool)GetValue(IsErrorProperty);
            set => SetValue(IsErrorProperty, value);
        }

        public Font Font
        {
            get => (Font)GetValue(FontProperty);
            set => SetValue(FontProperty, value);
        }

        public DateTime? NullableDate
        {
            get => (DateTime?)GetValue(NullableDateProperty);
            set
            {
                // Because of the equality check, writing the same value again does not call
                // UpdateDate a second time.
                if (value != NullableDate)
                {
                    SetValue(NullableDateProperty, value);

                    UpdateDate();
                }
            }
        }

        public TextAlignment XAlign
        {
            get => (TextAlignment)GetValue(XAlignProperty);
            set => SetValue(XAlignProperty, value);
        }

        public bool HasBorder
        {
            get => (bool)GetValue(HasBorderProperty);
            set => SetValue(HasBorderProperty, value);
        }

        public string Placeholder
        {
            get => (string)GetValue(PlaceholderProperty);
            set => SetValue(PlaceholderProperty, value);
        }

        public Color PlaceholderTextColor
        {
            get => (Color)GetValue(PlaceholderTextColorProperty);
            set => SetValue(PlaceholderTextColorProperty, value);
        }

        /// <summary>
        /// Computed once in the constructor, so a control that stays alive for a long time keeps
        /// the value from the day it was created.
        /// </summary>
        private readonly DateTime _defaultDate;

        public static readonly BindableProperty FontProperty =
            BindableProperty.Create(nameof(Font), typeof(Font), typeof(DatePickerExtended), default(Font));

        /// <summary>
        /// TwoWay, so dates the user picks, which OnPropertyChanged copies in, flow back to the
        /// bound source.
        /// </summary>
        public static readonly BindableProperty NullableDateProperty =
            BindableProperty.Create(
                nameof(NullableDate),
                typeof(DateTime?),
                typeof(DatePickerExtended),
                null,
                BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((DatePickerExtended)bindable).UpdateDate());

        public static readonly BindableProperty XAlignProperty =
            BindableProperty.Create(nameof(XAlign), typeof(TextAlignment), typeof(DatePickerExtended), TextAlignment.Start);

        public static readonly BindableProperty HasBorderProperty =
            BindableProperty.Create(nameof(HasBorder), typeof(bool), typeof(DatePickerExtended), true);

        public static readonly BindableProperty PlaceholderProperty =
            BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(DatePickerExtended), string.Empty);

        public static readonly BindableProperty PlaceholderTextColorProperty =
            BindableProperty.Create(nameof(PlaceholderTextColor), typeof(Color), typeof(DatePickerExtended), Color.Default);

        public static readonly BindableProperty IsErrorProperty =
            BindableProperty.Create(nameof(IsError), typeof(bool), typeof(EntryExtended), false);

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // When focus arrives with an empty value, Date is moved to _defaultDate; because the
            // control is focused, that Date change is then copied into NullableDate as well.
            if (propertyName == IsFocusedProperty.PropertyName)
            {
                if (IsFocused)
                {
                    if (!NullableDate.HasValue)
                    {
                        Date = _defaultDate;
                    }
                }
                else
                {
                    // On focus loss, the Date change notification is raised again so listeners
                    // re-read Date; IsFocused is already false, so NullableDate is not written.
                    OnPropertyChanged(DateProperty.PropertyName);
                }
            }

            if (propertyName == DateProperty.PropertyName && IsFocused)
            {
                NullableDate = Date;
            }
        }

        private void UpdateDate()
        {
            if (NullableDate.HasValue)
            {
                this.Date = this.NullableDate.Value;
            }
            else
            {
                // Date cannot be null, so an empty value puts DateTime's default value into Date.
                this.Date = default(DateTime);
            }
        }

        public DatePickerExtended()
        {
            _defaultDate = DateTime.Now.Date.AddYears(-30);
        }
    }
}
