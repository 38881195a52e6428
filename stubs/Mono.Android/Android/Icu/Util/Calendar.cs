// Stand-in for Mono.Android's Android.Icu.Util.Calendar: a point in time that can be moved by calendar fields.
using System;
using Java.Util;

namespace Android.Icu.Util
{
    public partial class Calendar
    {
        private DateTime _value = DateTime.UtcNow;

        public static Calendar GetInstance(Locale locale)
        {
            return new Calendar();
        }

        public void Add(CalendarField field, int amount)
        {
            _value = field == CalendarField.Year ? _value.AddYears(amount) : throw new NotSupportedException(field.ToString());
        }

        public Date Time => new Date(_value);
    }

    public enum CalendarField
    {
        Year = 1
    }
}
