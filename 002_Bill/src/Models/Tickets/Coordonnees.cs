/*
 * Holds the billing address of a bill request and raises PropertyChanged only when a field's text
 * actually changes. Equality and the hash compare all five fields by value. A ShallowCopy taken
 * before editing can therefore be compared with the edited object to tell whether anything
 * changed.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Bill.Models.Tickets
{
    /// <summary>
    /// Billing address of a bill request; editable in place, compared by value.
    /// </summary>
    public class Coordonnees : INotifyPropertyChanged
    {
        string _billName, _billAddress, _billCP, _billCity, _billEmail;

        public event PropertyChangedEventHandler PropertyChanged;

        public string BillName { get => _billName; set => Set(ref _billName, value); }

        public string BillAddress { get => _billAddress; set => Set(ref _billAddress, value); }

        public string BillCP { get => _billCP; set => Set(ref _billCP, value); }

        public string BillCity { get => _billCity; set => Set(ref _billCity, value); }

        public string BillEmail { get => _billEmail; set => Set(ref _billEmail, value); }

        /// <summary>
        /// MemberwiseClone also copies the PropertyChanged delegate, so the copy notifies the same
        /// subscribers as the original.
        /// </summary>
        public Coordonnees ShallowCopy() => (Coordonnees)MemberwiseClone();

        public override bool Equals(object obj)
            => obj is Coordonnees other && BillName == other.BillName && BillAddress == other.BillAddress
               && BillCP == other.BillCP && BillCity == other.BillCity && BillEmail == other.BillEmail;

        public override int GetHashCode() => (BillName, BillAddress, BillCP, BillCity, BillEmail).GetHashCode();

        /// <summary>
        /// CallerMemberName fills name with the calling property, so each setter raises the event
        /// under its own name; the == test is ordinal, so a change of letter case counts as a
        /// change.
        /// </summary>
        void Set(ref string field, string value, [CallerMemberName] string name = null)
        {
            if (field == value)
                return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
