/*
 * Bindable payment card for the mobile payment screens, built either from explicit values or from
 * an SDK PayMethod. Each setter raises PropertyChanged only when the value changes. ExpirationDate
 * also notifies FormatExpirationDate, because that text is derived from it. IsExpired and
 * FormatExpirationDate are both computed on every read from ExpirationDate and today's date.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Bill.Data;
using Bill.Extensions;
using VelraDor.Model;

namespace Bill.Models.PaiementMobile
{
    public class PaymentMethod : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field of PayMethodRef.
        /// </summary>
        private string _id;
        private string _numberLabel;
        private string _label;
        private string _verificationCode;
        private bool _modifyModeActivate;
        private bool _defaultCard;
        private DateTime _expirationDate;

        #region View model

        public DateTime ExpirationDate
        {
            get { return _expirationDate; }
            set
            {
                if (_expirationDate != value)
                {
                    _expirationDate = value;
                    OnPropertyChanged();
                    OnPropertyChanged(nameof(FormatExpirationDate));
                }
            }
        }

        public string PayMethodRef
        {
            get { return _id; }
            set
            {
                if (_id != value)
                {
                    _id = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Set only by the constructors, and it raises no change notification.
        /// </summary>
        public string ImageUrl { get; private set; }

        public string NumberLabel
        {
            get { return _numberLabel; }
            set
            {
                if (_numberLabel != value)
                {
                    _numberLabel = value;
                    OnPropertyChanged();
                }
            }
        }

        public string Label
        {
            get { return _label; }
            set
            {
                if (_label != value)
                {
                    _label = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Neither constructor sets this, so it starts out null.
        /// </summary>
        public string VerificationCode
        {
            get { return _verificationCode; }
            set
            {
                if (_verificationCode != value)
                {
                    _verificationCode = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool ModifyModeActivate
        {
            get { return _modifyModeActivate; }
            set
            {
                if (_modifyModeActivate != value)
                {
                    _modifyModeActivate = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool DefaultCard
        {
            get { return _defaultCard; }
            set
            {
                if (_defaultCard != value)
                {
                    _defaultCard = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool IsExpired
        {
            get
            {
                // The card counts as expired once one month after ExpirationDate is today or
                // earlier. An ExpirationDate on the first of a month stays valid through that
                // month's last day and is expired from the first day of the next month.
                return !(ExpirationDate.AddMonths(1) > DateTime.Now.Date);
            }
        }

        #endregion

        /// <summary>
        /// Leaves every field at its default, so ExpirationDate is DateTime.MinValue and the card
        /// reads as expired.
        /// </summary>
        public PaymentMethod() { }

        /// <summary>
        /// Assigns through the properties, so each setter runs its change check; no handler can be
        /// attached yet during construction.
        /// </summary>
        public PaymentMethod(string id, string url, string number, string label, DateTime endValidity)
        {
            PayMethodRef = id;
            ImageUrl = url;
            NumberLabel = number;
            Label = label;
            ExpirationDate = endValidity;
        }

        /// <summary>
        /// Every SDK card gets the fixed image key "ico_pm_cb". The expiry is converted from the
        /// SDK's month-year value through ConvertMonthYearToDate.
        /// </summary>
        public PaymentMethod(PayMethod sdkPayMethod)
        {
            Label = sdkPayMethod.Label;
            PayMethodRef = sdkPayMethod.PayMethodRef;
            ImageUrl = "ico_pm_cb";
            ExpirationDate = sdkPayMethod.expirationDate.ConvertMonthYearToDate();
            NumberLabel = sdkPayMethod.MaskedAccountNumber;
            DefaultCard = sdkPayMethod.IsDefault;
        }

        #region to display datas

        /// <summary>
        /// Chooses the valid or the expired resource format and inserts ExpirationDate as month and
        /// year through ToMonthYear.
        /// </summary>
        public string FormatExpirationDate
        {
            get
            {
                if (!IsExpired)
                {
                    return string.Format(TextResources.PaiementMobile_SelectionCarte_DateCarteValide, ExpirationDate.ToMonthYear());
                }

                return string.Format(TextResources.PaiementMobile_SelectionCarte_DateCarteInvalide, ExpirationDate.ToMonthYear());
            }
        }
        #endregion

        #region
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so the setters call this without
        /// arguments.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
