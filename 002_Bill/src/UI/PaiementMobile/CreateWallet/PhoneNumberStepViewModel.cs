/*
 * Drives the phone number step of wallet creation, where the user picks a dialing prefix from a
 * fixed country list and types a number. The PhoneNumber setter chooses an input mask and minimum
 * length for the entry and re-evaluates whether the next-step command may run, using the same
 * rules as ValidPhoneNumber. Changing SelectedIndex discards any typed number. GotoNextStep
 * prefixes the number with the selected country code and posts it to the code generation service.
 * On a valid response it pushes the validation step with that number, and the loading flags are
 * set on the UI thread around the call.
 */
using Bill.Controls;
using Bill.Data;
using Bill.Helpers;
using Bill.Models.PaiementMobile;
using Bill.Models.Services;
using Bill.Services;
using Bill.Services.Http;
using Bill.Tools.Framework;
using static Bill.Tools.Messages.Msg;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Bill.UI.PaiementMobile.CreateWallet
{
    public class PhoneNumberStepViewModel : CreateWalletViewModelBase
    {
        #region Consts

        /// <summary>
        /// Unspaced mask for every prefix other than the first list entry; for those, only the
        /// length check against PhoneNoFormatMinLength applies.
        /// </summary>
        private const string PhoneNumberLongFormatVariantMask = "XXXXXXXXXXXXXXXX";
        private const string PhoneNumberShortFormatWithZeroMask = "XX XX XX XX XX";
        private const string PhoneNumberShortFormatWithPlusMask = "X XX XX XX XX";

        private const int PhoneNoFormatMinLength = 5;
        /// <summary>
        /// Equals the full length of PhoneNumberShortFormatWithZeroMask: 10 digits plus 4 spaces
        /// gives 14. Validation needs an exact match.
        /// </summary>
        private const int PhoneShortFormatWithZeroMaxLength = 14;
        /// <summary>
        /// Equals the full length of PhoneNumberShortFormatWithPlusMask: 9 digits plus 4 spaces
        /// gives 13.
        /// </summary>
        private const int PhoneShortFormatWithPlusMaxLength = 13;

        #endregion Consts

        #region Fields

        /// <summary>
        /// Raised only when a change of SelectedIndex has cleared a number that was not blank.
        /// </summary>
        public EventHandler CheckPhoneNumberForChangeIndex;

        private List<ImageAndTextElement> _country;

        private string _phoneNumberCellularMask;

        private int _phoneNumberCellularMinLength;

        private int _selectedIndex;

        private string _phoneNumber;

        #endregion Fields

        #region Bindable Commands

        public Command GotoNextStepCommand { get; set; }

        #endregion Bindable Commands

        #region Bindable Props

        public List<ImageAndTextElement> Country
        {
            get { return _country; }
            set
            {
                Set(() => Country, ref _country, value);
            }
        }

        public string PhoneNumberCellularMask
        {
            get { return _phoneNumberCellularMask; }
            set
            {
                Set(() => PhoneNumberCellularMask, ref _phoneNumberCellularMask, value);
            }
        }

        public int PhoneNumberCellularMinLength
        {
            get { return _phoneNumberCellularMinLength; }
            set
            {
                Set(() => PhoneNumberCellularMinLength, ref _phoneNumberCellularMinLength, value);
            }
        }

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                // Set returns true only when the index actually changed, so picking the same
                // country keeps the typed number.
                if (Set(() => SelectedIndex, ref _selectedIndex, value))
                {
                    if (!string.IsNullOrWhiteSpace(PhoneNumber))
                    {
                        // Going through the PhoneNumber setter also resets the minimum length to 0
                        // and refreshes the command's can-execute state.
                        PhoneNumber = string.Empty;
                        CheckPhoneNumberForChangeIndex?.Invoke(this, EventArgs.Empty);
                    }
                    else
                    {
                        // Nothing was cleared, but the view is still told to re-read PhoneNumber
                        // after the country changed.
                        RaisePropertyChanged(nameof(PhoneNumber));
                    }
                }
            }
        }

        public string PhoneNumber
        {
            get { return _phoneNumber; }
            set
            {
                if (Set(() => PhoneNumber, ref _phoneNumber, value))
                {
                    // The command's enabled state depends on ValidPhoneNumber, so every real
                    // change of the text must re-query it.
                    GotoNextStepCommand.ChangeCanExecute();

                    if (string.IsNullOrEmpty(value))
                    {
                        // An empty value only zeroes the minimum length and leaves the previous
                        // mask in place.
                        PhoneNumberCellularMinLength = 0;
                        return;
                    }
                    // Index 0 is the first entry of Country, "+33". The first character picks the
                    // format. For example, "01 23 45 67 89" starts with '0' and gets the
                    // 14-character mask, while "1 23 45 67 89" gets the 13-character one.
                    if (SelectedIndex == 0) //France
                    {
                        if (value[0] == '0')
                        {
                            PhoneNumberCellularMask = PhoneNumberShortFormatWithZeroMask;
                            PhoneNumberCellularMinLength = PhoneShortFormatWithZeroMaxLength;
                        }
                        else
                        {
                            PhoneNumberCellularMask = PhoneNumberShortFormatWithPlusMask;
                            PhoneNumberCellularMinLength = PhoneShortFormatWithPlusMaxLength;
                        }
                    }
                    else
                    {
                        PhoneNumberCellularMask = PhoneNumberLongFormatVariantMask;
                        PhoneNumberCellularMinLength = PhoneNoFormatMinLength;
                    }
                }
            }
        }

        #endregion Bindable Prop

        #region Ctor

        public PhoneNumberStepViewModel() : base()
        {
            // The order matters because index 0 is special-cased in the PhoneNumber setter,
            // ValidPhoneNumber and GotoNextStep. EditTextValue is the prefix prepended to the
            // number, and several entries share one ImageName.
            Country = new List<ImageAndTextElement>
            {
                new ImageAndTextElement{ PickerTextValue = "France (+33)", EditTextValue = "+33", ImageName = "ic_list_fr"},
                new ImageAndTextElement{ PickerTextValue = "Réunion (+262)", EditTextValue = "+262", ImageName = "ic_list_fr"},
                new ImageAndTextElement{ PickerTextValue = "Martinique (+596)", EditTextValue = "+596", ImageName = "ic_list_fr"},
                new ImageAndTextElement{ PickerTextValue = "Guadeloupe (+590)", EditTextValue = "+590", ImageName = "ic_list_fr"},
                new ImageAndTextElement{ PickerTextValue = "Allemagne (+49)", EditTextValue = "+49", ImageName = "ic_list_de"},
                new ImageAndTextElement{ PickerTextValue = "Andorre (+376)", EditTextValue = "+376", ImageName = "ic_list_ad"},
                new ImageAndTextElement{ PickerTextValue = "Autriche (+43)", EditTextValue = "+43", ImageName = "ic_list_at"},
                new ImageAndTextElement{ PickerTextValue = "Belgique (+32)", EditTextValue = "+32", ImageName = "ic_list_be"},
                new ImageAndTextElement{ PickerTextValue = "Danemark (+45)", EditTextValue = "+45", ImageName = "ic_list_dk"},
                new ImageAndTextElement{ PickerTextValue = "Espagne (+34)", EditTextValue = "+34", ImageName = "ic_list_es"},
                new ImageAndTextElement{ PickerTextValue = "Hongrie (+36)", EditTextValue = "+36", ImageName = "ic_list_hu"},
                new ImageAndTextElement{ PickerTextValue = "Italie (+39)", EditTextValue = "+39", ImageName = "ic_list_it"},
                new ImageAndTextElement{ PickerTextValue = "Luxembourg (+352)", EditTextValue = "+352", ImageName = "ic_list_lu"},
                new ImageAndTextElement{ PickerTextValue = "Monaco (+377)", EditTextValue = "+377", ImageName = "ic_list_mc"},
                new ImageAndTextElement{ PickerTextValue = "Pays - Bas (+31)", EditTextValue = "+31", ImageName = "ic_list_nl"},
                new ImageAndTextElement{ PickerTextValue = "Pologne (+48)", EditTextValue = "+48", ImageName = "ic_list_pl"},
                new ImageAndTextElement{ PickerTextValue = "Portugal (+351)", EditTextValue = "+351", ImageName = "ic_list_pt"},
                new ImageAndTextElement{ PickerTextValue = "Royaume - Uni (+44)", EditTextValue = "+44", ImageName = "ic_list_gb"},
                new ImageAndTextElement{ PickerTextValue = "Suisse (+41)", EditTextValue = "+41", ImageName = "ic_list_ch"},
            };

            // The can-execute predicate is refreshed by the PhoneNumber setter. The returned task
            // of GotoNextStep is not awaited here.
            GotoNextStepCommand = new Command(async () => { GotoNextStep(); }, CanExecuteGoToNextStep);
        }

        #endregion Ctor

        #region Command Handlers

        private bool CanExecuteGoToNextStep()
        {
            return ValidPhoneNumber();
        }

        #endregion Command Handlers

        /// <summary>
        /// A null, empty or whitespace-only number is invalid. For index 0 the length must match
        /// the chosen mask exactly, spaces included. For other prefixes any text of at least 5
        /// characters passes.
        /// </summary>
        public bool ValidPhoneNumber()
        {
            if (!string.IsNullOrWhiteSpace(PhoneNumber))
            {
                if (SelectedIndex == 0)
                {
                    if (PhoneNumber[0] == '0')
                    {
                        return PhoneNumber.Length == PhoneShortFormatWithZeroMaxLength;
                    }
                    return PhoneNumber.Length == PhoneShortFormatWithPlusMaxLength;
                }
                return PhoneNumber.Length >= PhoneNoFormatMinLength;
            }
            return false;
        }

        public override void OnAppearing()
        {
            base.OnAppearing();
            // Each appearance resets the picker to the first country. If it was already 0, Set
            // reports no change and the number is kept.
            SelectedIndex = 0;
        }

        private async Task GotoNextStep()
        {
            // Loading state is bound to the view, so it is changed on the UI thread.
            ThreadHelper.InvokeOnUIThread(() => { IsLoading = true; });

            // SelectedIndex is used directly as the position in Country.
            string indexValue = Country[SelectedIndex].EditTextValue;
            string formatedNumber;

            // For the first country, a leading '0' is dropped before the prefix is added. Text
            // starting "01" becomes "+331…", while text without the '0' is appended whole after
            // "+33".
            if (SelectedIndex == 0 && PhoneNumber[0] == '0')
            {
                formatedNumber = $"{indexValue}{PhoneNumber.Substring(1)}";
            }
            else
            {
                formatedNumber = $"{indexValue}{PhoneNumber}";
            }

            var payload = new PhoneNumberGenerationCodePayload(formatedNumber);
            try
            {
                var response = await DependencyService.Get<HttpService>().Post<GenericResponse<PhoneNumberValidationCodeResponse>>(ServiceDescriptor.PAIEMENT_MOBILE_GENERER_CODE, payload);
                // A service-level error shows its message, and after dismissal a focus request is
                // broadcast so the view can put the cursor back in the entry.
                if (response.HasError())
                {
                    MessageHelper.DisplayError(TextResources.Commun_PopUp_Oups, response.ErrorMsg, () => { Messenger.Default.Send(new NeedFocusOnElementMsg()); });
                }
                else
                {
                    // The next step reads the formatted international number under the key
                    // "PhoneNumberKey".
                    if (response.Data.IsValid)
                    {
                        var validationStepViewModel = new ValidatePhoneNumberStepViewModel();
                        validationStepViewModel.AddParameter("PhoneNumberKey", formatedNumber);
                        NavigationService.Push(validationStepViewModel);
                    }
                    else
                    {
                        // When the service rejects the number, the text is cleared before focus is
                        // requested again, which also disables the command.
                        MessageHelper.DisplayError(TextResources.Commun_PopUp_Oups, response.Data.ErrorMessage, () =>
                        {
                            PhoneNumber = string.Empty;
                            Messenger.Default.Send(new NeedFocusOnElementMsg());
                        });
                    }
                }
            }
            catch (NoConnectionException)
            {
                // Only the missing-connection case is caught. Other exceptions leave the method
                // after the finally block.
                MessageHelper.DisplayError(TextResources.Commun_PopUp_Oups, TextResources.Commun_Bandeau_PasInternet, null);
            }
            finally
            {
                // Runs on every path, so the loading indicator is hidden and IsLoaded is set
                // whether the call succeeded, failed or threw.
                ThreadHelper.InvokeOnUIThread(() => { IsLoading = false; IsLoaded = true; });
            }
        }
    }
}
