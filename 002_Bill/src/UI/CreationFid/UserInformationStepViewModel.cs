/*
 * Collects the civility, name, birth date and postal address for the card-creation flow, then
 * hands them on to the contact step. Each input setter re-evaluates GoToNextStepCommand, whose
 * guard needs civility, first name and last name, plus an age of at least 18. The address can be
 * typed in or filled from a modal GeopostalInputViewModel, which reports its choice through
 * GeoPointSelected. GoToNextStep checks connectivity first, then copies every field into a new
 * CreationCardPayload and pushes a ContactStepViewModel that carries it.
 */
#region

using System;
using System.Threading.Tasks;
using Bill.Core;
using Bill.Data;
using Bill.Helpers;
using Bill.Models.Compte;
using Bill.Models.CreationFid;
using Bill.Services;
using static Bill.Services.NorlavexService;
using Bill.Services.Statistics;
using static Bill.Tools.Messages.Msg;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;

#endregion

namespace Bill.UI.CreationFid
{
    public class UserInformationStepViewModel : ViewModelExtended
    {
        /// <summary>
        /// Minimum age in whole years, compared against today's date in CanGoToNextStep.
        /// </summary>
        private const int ServiceMinimumRequiredAge = 18;

        #region Private members

        /// <summary>
        /// Kept in a field so the selection handler can unsubscribe from this same instance after
        /// it closes the modal.
        /// </summary>
        GeopostalInputViewModel _geopostalInputViewModel;
        /// <summary>
        /// Set to true after any geo-point callback, even when no point was chosen.
        /// </summary>
        bool _showPostalAdressInput;

        string _gender;
        string _firstName;
        string _lastName;
        string _houseNumber;
        string _street;
        string _postalCode;
        string _city;

        DateTime? _birthdate;
        CreationCardPayload _creationCardPayload;

        #endregion

        #region Properties

        public string Gender
        {
            get 
            {
                return _gender; 
            }
            set
            {
                // Set returns true only when the value actually changes, so CanExecute is raised
                // again only on real edits.
                if(Set(() => Gender, ref _gender, value))
                {
                    GoToNextStepCommand.ChangeCanExecute();
                }
            }
        }

        public string FirstName
        {
            get
            { 
                return _firstName;
            }
            set 
            {
                if (Set(() => FirstName, ref _firstName, value))
                {
                    GoToNextStepCommand.ChangeCanExecute();
                }
            }
        }

        public string LastName
        {
            get 
            { 
                return _lastName; 
            }
            set
            {
                if (Set(() => LastName, ref _lastName, value))
                {
                    GoToNextStepCommand.ChangeCanExecute();
                }
            }
        }

        /// <summary>
        /// The address fields are not part of CanGoToNextStep, so the step can advance with an
        /// empty address. Their setters still refresh the command.
        /// </summary>
        public string HouseNumber
        {
            get 
            { 
                return _houseNumber; 
            }
            set
            {
                if (Set(() => HouseNumber, ref _houseNumber, value))
                {
                    GoToNextStepCommand.ChangeCanExecute();
                }
            }
        }

        public string Street
        {
            get
            { 
                return _street; 
            }
            set
            {
                if (Set(() => Street, ref _street, value))
                {
                    GoToNextStepCommand.ChangeCanExecute();
                }
            }
        }

        public string PostalCode
        {
            get 
            { 
                return _postalCode; 
            }
            set
            {
                if (Set(() => PostalCode, ref _postalCode, value))
                {
                    GoToNextStepCommand.ChangeCanExecute();
                }
            }
        }

        public string City
        {
            get 
            { 
                return _city; 
            }
            set
            {
                if (Set(() => City, ref _city, value))
                {
                    GoToNextStepCommand.ChangeCanExecute();
                }
            }
        }

        public DateTime? BirthDate
        {
            get 
            { 
                return _birthdate; 
            }
            set
            {
                if (Set(() => BirthDate, ref _birthdate, value))
                {
                    GoToNextStepCommand.ChangeCanExecute();
                }
            }
        }

        public bool ShowPostalAdressInput
        {
            get
            {
                return _showPostalAdressInput;
            }
            set
            {
                Set(() => ShowPostalAdressInput, ref _showPostalAdressInput, value);
            }
        }

        /// <summary>
        /// Created once in the constructor, and every input setter calls ChangeCanExecute on it.
        /// </summary>
        public CommandAsync GoToNextStepCommand { get; private set; }

        /// <summary>
        /// Each read of this property builds a new Command instance.
        /// </summary>
        public Command GoBackCommand
        {
            get
            {
                return new Command(GoBack);
            }
        }

        public Command ShowNotEditableMessageCommand
        {
            get
            {
                return new Command(ShowNotEditable);
            }
        }

        public CommandAsync GoToPostalInputCommand
        {
            get
            {
                return new CommandAsync(GoToPostalInputAsync);
            }
        }
        #endregion

        #region Constructor

        public UserInformationStepViewModel() : base(StatisticsInfo.Modules.CreationFid, TrackView.None)
        {
            GoToNextStepCommand = new CommandAsync(GoToNextStep, CanGoToNextStep);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// When offline, a warning banner is shown and a completed task is returned. No payload is
        /// built and no navigation happens.
        /// </summary>
        Task GoToNextStep()
        {
            if(!IsNetworkConnected)
            {
                Messenger.Default.Send(new DisplayStatusMessage(TextResources.Commun_Bandeau_PasInternet, DisplayStatusMessage.Severity.Warning));
                return Task.CompletedTask;
            }

            // A fresh payload is built on each attempt from the current values. Address fields
            // that were never entered stay null.
            _creationCardPayload = new CreationCardPayload
            {
                CiviliteCode = Gender,
                LastName = LastName,
                FirstName = FirstName,
                BirthDate = BirthDate,
                HouseNumber = HouseNumber,
                Street = Street,
                CodePostal = PostalCode,
                City = City,
            };

            var vm = new ContactStepViewModel()
            {
                CreationCardPayload = _creationCardPayload
            };

            return NavigationService.Push(vm, NavigationService.NavigationOptions.Default);

        }

        /// <summary>
        /// Both sides use .Date, so the time of day is ignored. For someone born exactly 18 years
        /// before today, birth date + 18 years equals today and passes the &lt;= test. Someone one
        /// day younger fails it. A null BirthDate fails through HasValue before .Value is read.
        /// </summary>
        bool CanGoToNextStep()
        {
            return !string.IsNullOrWhiteSpace(Gender)
                && !string.IsNullOrWhiteSpace(FirstName)
                && !string.IsNullOrWhiteSpace(LastName)
                && BirthDate.HasValue && BirthDate.Value.Date.AddYears(ServiceMinimumRequiredAge) <= DateTime.Now.Date;
        }

        void ShowNotEditable()
        {
            // Shown with an empty title.
            MessageHelper.DisplayInformation(string.Empty, TextResources.CreationFid_SaisieInfo_Blocage);
        }

        Task GoToPostalInputAsync()
        {
            // A new modal view model is created on every call. On this fresh instance the
            // unsubscribe is a no-op, but it keeps the handler attached exactly once.
            _geopostalInputViewModel = new GeopostalInputViewModel();
            _geopostalInputViewModel.GeoPointSelected -= Viewmodel_GeoPointSelected;
            _geopostalInputViewModel.GeoPointSelected += Viewmodel_GeoPointSelected;

            return NavigationService.PushModal(_geopostalInputViewModel);
        }

        void GoBack()
        {
            NavigationService.PopModal();
        }

        /// <summary>
        /// A null point leaves the address fields untouched, yet the input is still revealed and
        /// the modal is still closed.
        /// </summary>
        void Viewmodel_GeoPointSelected(object sender, GeoPostalPoint selectedPoint)
        {
            if (selectedPoint != null)
            {
                HouseNumber = selectedPoint.Housenumber;
                // For a point of type "street", the street name is in Name. For other types it
                // comes from the Street field.
                Street = selectedPoint.Type == "street" ? selectedPoint.Name : selectedPoint.Street;
                PostalCode = selectedPoint.Postcode;
                City = selectedPoint.City;
            }

            ShowPostalAdressInput = true;
            NavigationService.PopModal();
            // Detaching after the pop means this instance cannot call back into this view model
            // again.
            _geopostalInputViewModel.GeoPointSelected -= Viewmodel_GeoPointSelected;
        }

        #endregion
    }
}
