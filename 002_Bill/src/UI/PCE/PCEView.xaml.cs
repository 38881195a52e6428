/*
 * A Xamarin.Forms Grid that shows a user's contact email and phone number with opt-in choices, and
 * adapts which parts appear to a PCEViewContext case and to mail/SMS availability flags. Values
 * arrive through bindable properties. Their change callbacks raise PropertyChanged for the
 * computed getters (DisplayEmailPart, DisplayPhonePart, IsPreferencesMode,
 * IsNetworkConnectedAndIsPreferencesMode), which have no notifications of their own. The commands
 * open modal screens through a NavigationService taken from DependencyService in the constructor.
 * When the binding context is an EmailInputViewModelBase, its FocusEmail event is relayed to the
 * email control.
 */
using Bill.Controls;
using Bill.Controls.Form;
using Bill.Core;
using Bill.Services;
using Bill.Tools;
using Bill.UI.Compte;
using Bill.UI.Divers;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.PCE
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PCEView : Grid
    {
        /// <summary>
        /// Two-way, so text typed in the email control flows back to the bound source; each change
        /// goes through EmailChanged.
        /// </summary>
        public static readonly BindableProperty EmailProperty = BindableProperty.Create(nameof(Email), typeof(string), typeof(PCEView), null, BindingMode.TwoWay, propertyChanged: EmailChanged);
        public static readonly BindableProperty IsEmailValidProperty = BindableProperty.Create(nameof(IsEmailValid), typeof(bool), typeof(PCEView), true);
        public static readonly BindableProperty ForceHideContactProperty = BindableProperty.Create(nameof(ForceHideContact), typeof(bool), typeof(PCEView), false);
        public static readonly BindableProperty IsEmailNotExistProperty = BindableProperty.Create(nameof(IsEmailNotExist), typeof(bool), typeof(PCEView), false);
        public static readonly BindableProperty PhoneNumberProperty = BindableProperty.Create(nameof(PhoneNumber), typeof(string), typeof(PCEView), null, propertyChanged: PhoneNumberChanged);
        /// <summary>
        /// The three opt-in flags are nullable and default to null, so an undecided choice stays
        /// distinct from an explicit false; all three are two-way.
        /// </summary>
        public static readonly BindableProperty IsOptinMailActiveProperty = BindableProperty.Create(nameof(IsOptinMailActive), typeof(bool?), typeof(PCEView), null, BindingMode.TwoWay);
        public static readonly BindableProperty IsOptinSmsActiveProperty = BindableProperty.Create(nameof(IsOptinSmsActive), typeof(bool?), typeof(PCEView), null, BindingMode.TwoWay);
        public static readonly BindableProperty IsOptinComActiveProperty = BindableProperty.Create(nameof(IsOptinComActive), typeof(bool?), typeof(PCEView), null, BindingMode.TwoWay);
        /// <summary>
        /// Defaults to Encartement; Xamarin.Forms calls propertyChanged only when the value
        /// actually changes, so CurrentCaseChanged does not run for this default.
        /// </summary>
        public static readonly BindableProperty CurrentCaseProperty = BindableProperty.Create(nameof(CurrentCase), typeof(PCEViewContext), typeof(PCEView), PCEViewContext.Encartement, propertyChanged: CurrentCaseChanged);
        public static readonly BindableProperty IsSmsAvailableProperty = BindableProperty.Create(nameof(IsSmsAvailable), typeof(bool), typeof(PCEView), false, propertyChanged: SmsDispoChanged);
        public static readonly BindableProperty IsMailAvailableProperty = BindableProperty.Create(nameof(IsMailAvailable), typeof(bool), typeof(PCEView), false, propertyChanged: MailDispoChanged);

        /// <summary>
        /// Set after the first Email change and never cleared, so the email control's validation
        /// check runs once per view instance.
        /// </summary>
        private bool _onlyOnce = false;
        private NavigationService _navigationService;

        public string Email
        {
            get => (string)GetValue(EmailProperty);
            set => SetValue(EmailProperty, value);
        }

        public bool IsEmailValid
        {
            get => (bool)GetValue(IsEmailValidProperty);
            set => SetValue(IsEmailValidProperty, value);
        }

        public bool ForceHideContact
        {
            get => (bool)GetValue(ForceHideContactProperty);
            set => SetValue(ForceHideContactProperty, value);
        }

        public bool IsEmailNotExist
        {
            get => (bool)GetValue(IsEmailNotExistProperty);
            set => SetValue(IsEmailNotExistProperty, value);
        }

        public string PhoneNumber
        {
            get => (string)GetValue(PhoneNumberProperty);
            set => SetValue(PhoneNumberProperty, value);
        }

        public bool? IsOptinMailActive
        {
            get => (bool?)GetValue(IsOptinMailActiveProperty);
            set => SetValue(IsOptinMailActiveProperty, value);
        }

        public bool? IsOptinSmsActive
        {
            get => (bool?)GetValue(IsOptinSmsActiveProperty);
            set => SetValue(IsOptinSmsActiveProperty, value);
        }

        public bool? IsOptinComActive
        {
            get => (bool?)GetValue(IsOptinComActiveProperty);
            set => SetValue(IsOptinComActiveProperty, value);
        }

        public PCEViewContext CurrentCase
        {
            get => (PCEViewContext)GetValue(CurrentCaseProperty);
            set => SetValue(CurrentCaseProperty, value);
        }

        /// <summary>
        /// Outside preferences mode this is always true. In preferences mode it needs NetworkAccess
        /// above ConstrainedInternet, which in Xamarin.Essentials means full Internet. It is
        /// re-announced only from CurrentCaseChanged, not when connectivity changes.
        /// </summary>
        public bool IsNetworkConnectedAndIsPreferencesMode => IsPreferencesMode ? Connectivity.NetworkAccess > NetworkAccess.ConstrainedInternet : true;

        public bool IsSmsAvailable
        {
            get => (bool)GetValue(IsSmsAvailableProperty);
            set => SetValue(IsSmsAvailableProperty, value);
        }

        public bool IsMailAvailable
        {
            get => (bool)GetValue(IsMailAvailableProperty);
            set => SetValue(IsMailAvailableProperty, value);
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this reads (case is not SignInEmailCollecting and
        /// the phone is non-blank) or IsSmsAvailable. For example, SignInEmailCollecting with a
        /// phone set and IsSmsAvailable false gives false; setting IsSmsAvailable true shows the
        /// part in any case.
        /// </summary>
        public bool DisplayPhonePart => CurrentCase != PCEViewContext.SignInEmailCollecting && !string.IsNullOrWhiteSpace(PhoneNumber) || IsSmsAvailable;

        /// <summary>
        /// Hidden only when the case is SignInEmailCollecting and mail is not available.
        /// </summary>
        public bool DisplayEmailPart => CurrentCase != PCEViewContext.SignInEmailCollecting || IsMailAvailable;

        public bool IsPreferencesMode => CurrentCase == PCEViewContext.Preferences;

        /// <summary>
        /// Each read of the getter builds a new CommandAsync around the private task method; the
        /// same holds for the two commands below.
        /// </summary>
        public CommandAsync ModifyInformationCommand =>
        new CommandAsync(() => ModifyInformationAsync());

        public CommandAsync OpenOptinEnseigneCommand =>
        new CommandAsync(() => OpenOptinEnseigneAsync());

        public CommandAsync OpenOptinAchatCommand =>
        new CommandAsync(() => OpenOptinAchatAsync());

        public PCEView()
        {
            InitializeComponent();
            // Resolved once here and reused by all three commands.
            _navigationService = DependencyService.Get<NavigationService>();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Only an EmailInputViewModelBase context gets its FocusEmail event wired to this
            // view; any other context is ignored.
            if (BindingContext is EmailInputViewModelBase viewModel)
            {
                viewModel.FocusEmail += ViewModel_FocusEmail;
            }
        }

        private void ViewModel_FocusEmail(object sender, EventArgs e)
        {
            // Moves focus to the email field whenever the view model raises FocusEmail.
            EmailControl.FocusOverride();
        }
        /// <summary>
        /// Any change to Email can change DisplayEmailPart. The first change also makes the email
        /// control run its validation and refresh its display.
        /// </summary>
        private static void EmailChanged(BindableObject bindable, object oldValue, object newValue)
        {
            PCEView pceView = (PCEView)bindable;
            pceView.OnPropertyChanged(nameof(pceView.DisplayEmailPart));
            if (!pceView._onlyOnce)
            {
                pceView.EmailControl.CheckValidationAndUpdateView();
                pceView._onlyOnce = true;
            }
        }

        private static void PhoneNumberChanged(BindableObject bindable, object oldValue, object newValue)
        {
            PCEView pceView = (PCEView)bindable;
            pceView.OnPropertyChanged(nameof(pceView.DisplayPhonePart));
        }

        /// <summary>
        /// All four computed getters read CurrentCase, directly or through IsPreferencesMode, so
        /// each must be re-announced for the XAML bindings to update.
        /// </summary>
        private static void CurrentCaseChanged(BindableObject bindable, object oldValue, object newValue)
        {
            PCEView pceView = (PCEView)bindable;
            pceView.OnPropertyChanged(nameof(pceView.IsPreferencesMode));
            pceView.OnPropertyChanged(nameof(pceView.IsNetworkConnectedAndIsPreferencesMode));
            pceView.OnPropertyChanged(nameof(pceView.DisplayEmailPart));
            pceView.OnPropertyChanged(nameof(pceView.DisplayPhonePart));
        }

        /// <summary>
        /// DisplayEmailPart depends on IsMailAvailable, so it is refreshed here; SmsDispoChanged
        /// does the same for DisplayPhonePart.
        /// </summary>
        private static void MailDispoChanged(BindableObject bindable, object oldValue, object newValue)
        {
            PCEView pceView = (PCEView)bindable;
            pceView.OnPropertyChanged(nameof(pceView.DisplayEmailPart));
        }

        private static void SmsDispoChanged(BindableObject bindable, object oldValue, object newValue)
        {
            PCEView pceView = (PCEView)bindable;
            pceView.OnPropertyChanged(nameof(pceView.DisplayPhonePart));
        }

        private Task ModifyInformationAsync()
        {
            // Pushes the ModifyPersonalDataViewModel screen modally; the returned task ends when
            // the navigation service's push does.
            return _navigationService.PushModal<ModifyPersonalDataViewModel>();
        }

        private Task OpenOptinEnseigneAsync()
        {
            TutoHtmlLabelModalViewModel viewModel = new TutoHtmlLabelModalViewModel();
            // Passes the ShowCase name as a string under the "case" key so the modal knows which
            // opt-in text to show; OpenOptinAchatAsync passes Achat the same way.
            viewModel.AddParameter("case", TutoHtmlLabelModalViewModel.ShowCase.Enseigne.ToString());
            return _navigationService.PushModal(viewModel);
        }

        private Task OpenOptinAchatAsync()
        {
            TutoHtmlLabelModalViewModel viewModel = new TutoHtmlLabelModalViewModel();
            viewModel.AddParameter("case", TutoHtmlLabelModalViewModel.ShowCase.Achat.ToString());
            return _navigationService.PushModal(viewModel);
        }
    }
}
