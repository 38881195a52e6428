/*
 * Bindable user profile with a first name, last name, email address and optional birth date. Each
 * setter stores the value and raises PropertyChanged with its own property name, but only when the
 * value differs, so assigning the same value again raises nothing.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace Bill.Models.PaiementMobile
{
    public class UserInfos : INotifyPropertyChanged
    {
        private string _firstName;
        private string _lastName;
        private string _emailAddress;
        /// <summary>
        /// Nullable, so null means no birth date, which is distinct from DateTime.MinValue.
        /// </summary>
        private DateTime? _birthDate;

        public string FirstName
        {
            get { return _firstName; }
            set
            {
                // String != compares content, so assigning an equal string that is a different
                // instance raises nothing.
                if (_firstName != value)
                {
                    _firstName = value;
                    OnPropertyChanged();
                }
            }
        }

        public string LastName
        {
            get { return _lastName; }
            set
            {
                if (_lastName != value)
                {
                    _lastName = value;
                    OnPropertyChanged();
                }
            }
        }

        public string EmailAddress
        {
            get { return _emailAddress; }
            set
            {
                if (_emailAddress != value)
                {
                    _emailAddress = value;
                    OnPropertyChanged();
                }
            }
        }

        public DateTime? BirthDate
        {
            get { return _birthDate; }
            set
            {
                // Lifted comparison: null against null is equal and null against a date differs,
                // so clearing a set date raises a notification.
                if (_birthDate != value)
                {
                    _birthDate = value;
                    OnPropertyChanged();
                }
            }
        }

        #region

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName supplies the setter's property name, and PropertyChanged?.Invoke skips
        /// the call when nothing is subscribed.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
