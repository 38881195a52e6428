/*
 * Gathers the email, mobile and home phone numbers for a card creation step. It asks the server to
 * check the email, and only then moves on to the next step. Every contact property setter calls
 * ChangeCanExecute on ValidateContactInfoCommand when its value changes, so CanValidateContact is
 * re-evaluated after each edit. When the check succeeds, the fields are copied into the shared
 * CreationCardPayload, and that same instance is handed to PCEStepViewModel. CreationCardPayload
 * has to be assigned before validation runs, because it is written without a null check.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Bill.Core;
using Bill.Helpers;
using Bill.Models;
using Bill.Models.Compte;
using Bill.Models.Services;
using Bill.Services;
using static Bill.Services.NorlavexService;
using Bill.Services.Http;
using Bill.Services.Statistics;
using Bill.Tools.Framework;
using Bill.UI.CGU;
using SkiaSharp;
using Xamarin.Forms;

namespace Bill.UI.CreationFid
{
    public class ContactStepViewModel : ViewModelExtended
    {
        /// <summary>
        /// Starts as true so the email is not flagged before the first server check.
        /// </summary>
        private bool _isEmailValid = true;
        public bool IsEmailValid
        {
            get => _isEmailValid;
            set
            {
                if (Set(() => IsEmailValid, ref _isEmailValid, value))
                {
                    ValidateContactInfoCommand.ChangeCanExecute();
                }
            }
        }

        private bool _isEmailNotExist;
        public bool IsEmailNotExist
        {
            get => _isEmailNotExist;
            set
            {
                if (Set(() => IsEmailNotExist, ref _isEmailNotExist, value))
                {
                    ValidateContactInfoCommand.ChangeCanExecute();
                }
            }
        }

        private bool _isCGUCheck;
        public bool IsCGUCheck
        {
            get => _isCGUCheck;
            set
            {
                if (Set(() => IsCGUCheck, ref _isCGUCheck, value))
                {
                    ValidateContactInfoCommand.ChangeCanExecute();
                }
            }
        }

        private string _email;
        public string Email
        {
            get => _email;
            set
            {
                if (Set(() => Email, ref _email, value))
                {
                    ValidateContactInfoCommand.ChangeCanExecute();
                }
            }
        }
        
        private string _phoneNumber;
        public string PhoneNumber
        {
            get => _phoneNumber;
            set
            {
                if (Set(() => PhoneNumber, ref _phoneNumber, value))
                {
                    ValidateContactInfoCommand.ChangeCanExecute();
                }
            }
        }

        private string _homePhoneNumber;
        public string HomePhoneNumber
        {
            get => _homePhoneNumber;
            set
            {
                if (Set(() => HomePhoneNumber, ref _homePhoneNumber, value))
                {
                    ValidateContactInfoCommand.ChangeCanExecute();
                }
            }
        }

        /// <summary>
        /// Public field shared across the creation steps; ValidateContactInfoAsync fills it and
        /// passes the same object forward.
        /// </summary>
        public CreationCardPayload CreationCardPayload;

        /// <summary>
        /// Raised when the server answers with code 51 or 50, so the view can return focus to the
        /// email entry.
        /// </summary>
        public event EventHandler FocusEmail;
        /// <summary>
        /// The only command kept in a property, because the setters must refresh its CanExecute.
        /// </summary>
        public CommandAsync ValidateContactInfoCommand { get; private set; }
        /// <summary>
        /// Each read of these properties builds a new command instance.
        /// </summary>
        public CommandAsync GoToCGUCommand => new CommandAsync(GoToCGUAsync);
        public CommandAsync GoToArticle5Command => new CommandAsync(GoToArticle5Async);
        public CommandAsync GoBackCommand => new CommandAsync(GoBackAsync);
        
        public ContactStepViewModel() : base(StatisticsInfo.Modules.CreationFid, TrackView.None)
        {
            // Built in the constructor, so the setters, which call ChangeCanExecute on it, never
            // find it null.
            ValidateContactInfoCommand = new CommandAsync(ValidateContactInfoAsync, CanValidateContact);
        }

        private Task GoBackAsync()
        {
            return NavigationService.PopBackInNavigationPage();
        }

        private async Task GoToArticle5Async()
        {
            var vm = new TermsAndCondtionsViewModel();
            vm.AddParameter("case", TermsAndCondtionsViewModel.TermsCase.Article_5.ToString());
            await NavigationService.PushModal(vm, true, false);
        }

        private async Task GoToCGUAsync()
        {
            var vm = new TermsAndCondtionsViewModel();
            vm.AddParameter("case", TermsAndCondtionsViewModel.TermsCase.CGU_HOME.ToString());
            await NavigationService.PushModal(vm, true, false);
        }

        private bool CanValidateContact()
        {
            // All five checks must pass. A null or whitespace email fails before MailHelper is
            // called. The second PhoneHelper argument differs between the two numbers.
            return !string.IsNullOrWhiteSpace(Email) && MailHelper.Validate(Email) && IsCGUCheck && PhoneHelper.Validate(PhoneNumber, true) && PhoneHelper.Validate(HomePhoneNumber, false);
        }
        
        private async Task ValidateContactInfoAsync()
        {
            try
            {
                IsLoading = true;
                
                var result = await DependencyService.Get<HttpService>().Post<GenericResponse>(ServiceDescriptor.MON_COMPTE_VALIDER_EMAIL, new VerifyEmailPayload
                {
                    Email = Email
                });

                // A null result is handled like a server error: no data is copied and no
                // navigation happens.
                if (result == null || result.HasError())
                {
                    // Code 51 marks the email invalid and clears the not-exist flag. Code 50 keeps
                    // it valid but sets IsEmailNotExist. Any other error sets both back to their
                    // starting values.
                    if (result?.Code == 51)
                    {
                        IsEmailValid = false;
                        IsEmailNotExist = false;
                        FocusEmail?.Invoke(this, EventArgs.Empty);
                    }
                    else if (result?.Code == 50)
                    {
                        IsEmailNotExist = true;
                        IsEmailValid = true;
                        FocusEmail?.Invoke(this, EventArgs.Empty);

                    }
                    else
                    {
                        IsEmailValid = true;
                        IsEmailNotExist = false;
                    }

                    // Leaves without navigating; the finally block still clears IsLoading.
                    return;
                }

                // Clears an invalid flag left by an earlier attempt. IsEmailNotExist is left
                // unchanged here.
                IsEmailValid = true;
                
                CreationCardPayload.Email = Email;
                CreationCardPayload.HomePhoneNumber = HomePhoneNumber;
                CreationCardPayload.PhoneNumber = PhoneNumber;

                var vm = new PCEStepViewModel
                {
                    CreationCardPayload = CreationCardPayload
                };
                
                // Navigation is awaited inside the try, so IsLoading stays true until the push
                // finishes.
                await NavigationService.Push(vm);


            }
            finally
            {
                // Runs on every exit, including the early return and thrown exceptions. The reset
                // is sent to the UI thread.
                ThreadHelper.InvokeOnUIThread(() => IsLoading = false);
            }
        }
    }
}
