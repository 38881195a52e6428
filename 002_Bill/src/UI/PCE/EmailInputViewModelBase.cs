/*
 * Shared base for view models where the user enters an email and opt-in choices. It holds the
 * bindable email, phone and three opt-in flags. It raises EmailChanged when the email actually
 * changes, so subclasses can refresh command state. Two server-driven flags, IsEmailValid and
 * IsEmailNotExist, raise FocusEmail on certain transitions so the view can return focus to the
 * email field. IsEMailValid provides a local format check for gating commands.
 */
using System;
using System.Threading.Tasks;
using Bill.Core;
using Bill.Helpers;
using Bill.Models.Compte;
using Bill.Models.Referentials;
using Bill.Models.Services;
using Bill.Services;
using Bill.Services.Http;
using Bill.Services.Statistics;
using Bill.Tools.Framework;
using static Bill.Tools.Messages.Msg;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;

namespace Bill.UI.PCE
{
    public abstract class EmailInputViewModelBase : ViewModelExtended
    {
        public EmailInputViewModelBase() : base(StatisticsInfo.Modules.Account)
        {
        }

        internal class EmailValidationContext
        {
			public string Email { get; set; }
			public bool OptinSms { get; set; }
			public bool OptinMail { get; set; }
			public bool OptinCom { get; set; }

			public Action OnSuccess { get; set; }
			public Action<int> OnEmailInvalid { get; set; }
        }

        string _email;
        /// <summary>
        /// Starts true, and EmailMandatoryViewModel sets it from the server response code.
        /// </summary>
        private bool _isEmailValid = true;
        string _phoneNumber;
        private bool _optinSms;
        private bool _optinMail;
        private bool _optinCom;
        private bool _isEmailNotExist;

        internal Func<EmailValidationContext, Task> OnEmailValidated { get; set; }

        public event EventHandler EmailChanged;

        public string Email
        {
            get => _email;
            set
            {
                // Set returns true only when the value differs, so assigning the same email raises
                // no EmailChanged.
                if (Set(() => Email, ref _email, value))
                {
                    EmailChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler FocusEmail;
        
        public bool IsEmailValid
        {
            get => _isEmailValid;
            set
            {
                if (Set(() => IsEmailValid, ref _isEmailValid, value))
                {
                    // Focus is requested only on a change to false, not when the value is already
                    // false.
                    if (!IsEmailValid)
                    {
                        FocusEmail?.Invoke(this, EventArgs.Empty);
                    }
                }
            }
        }

        public bool IsEmailNotExist
        {
            get => _isEmailNotExist;
            set
            {
                if (Set(() => IsEmailNotExist, ref _isEmailNotExist, value))
                {
                    if (!IsEmailNotExist)
                    {
                        FocusEmail?.Invoke(this, EventArgs.Empty);
                    }
                }
            }
        }

        public string PhoneNumber
        {
            get => _phoneNumber;
            set => Set(() => PhoneNumber, ref _phoneNumber, value);
        }

        public bool OptinSms
        {
            get => _optinSms;
            set => Set(() => OptinSms, ref _optinSms, value);
        }
        
        public bool OptinMail
        {
            get => _optinMail;
            set => Set(() => OptinMail, ref _optinMail, value);
        }
        
        public bool OptinCom
        {
            get => _optinCom;
            set => Set(() => OptinCom, ref _optinCom, value);
        }

        /// <summary>
        /// Client-side check, distinct from the IsEmailValid property: null, empty or whitespace
        /// input fails before MailHelper.Validate is called.
        /// </summary>
        protected bool IsEMailValid => !string.IsNullOrWhiteSpace(Email) && MailHelper.Validate(Email);
    }
}
