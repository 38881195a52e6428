/*
 * Shows an invitation to opt in to communications, visible only while a current account exists
 * with OptinCom off. Case selects the description text and the confirmation title. Clicking save
 * opens an OptinValidationViewModel popin with OptinCom forced on, and once the popin reports
 * Validated the view collapses and runs ValidatedCommand.
 */
using System;
using Bill.Data;
using Bill.Models.PCE;
using Bill.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Bill.UI.PCE
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OptinIncitationView : StackLayout
    {
        public OptinIncitationView()
        {
            InitializeComponent();
            // At construction Case still holds its default value, MaSelection; a value set later
            // from XAML updates the text through OptinChanged.
            SetViewCase(this.Case);

            // Visibility is evaluated once here; a later change to the account's OptinCom is not
            // reflected unless CheckOptin is called again.
            CheckOptin();
        }

        public enum OptinCase
        {
            MaSelection,
            Bons
        }

        public OptinCase Case
        {
            get { return (OptinCase)GetValue(CaseProperty); }
            set { SetValue(CaseProperty, value); }
        }

        public static readonly BindableProperty CaseProperty = BindableProperty.Create("Case", typeof(OptinCase), typeof(OptinIncitationView), OptinCase.MaSelection, BindingMode.TwoWay, propertyChanged: OptinChanged);

        public Command ValidatedCommand
        {
            get { return (Command)GetValue(ValidatedCommandProperty); }
            set { SetValue(ValidatedCommandProperty, value); }
        }

        public static readonly BindableProperty ValidatedCommandProperty = BindableProperty.Create("ValidatedCommand", typeof(Command), typeof(OptinIncitationView), null, BindingMode.TwoWay);

        public void CheckOptin()
        {
            if (App.AppContext.CurrentAccount != null)
            {
                if (!App.AppContext.CurrentAccount.OptinCom)
                {
                    this.IsVisible = true;
                }
                else
                {
                    this.IsVisible = false;
                }
            }
            else
            {
                this.IsVisible = false;
            }
        }

        /// <summary>
        /// Property-changed callback of CaseProperty: it casts the new value and refreshes the
        /// description on the instance whose Case changed.
        /// </summary>
        private static void OptinChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var val = (OptinCase)newValue;
            ((OptinIncitationView)bindable).SetViewCase(val);
        }

        private void SetViewCase(OptinCase actualOptin)
        {
            switch (actualOptin)
            {
                case OptinCase.MaSelection:
                    Description.Text = TextResources.MesCommunications_Incitation_Selection;
                    break;

                case OptinCase.Bons:
                    Description.Text = TextResources.MesCommunications_Incitation_MesBons;
                    break;
            }
        }

        /// <summary>
        /// The title follows Case; the payload keeps the account's current SMS and mail choices and
        /// turns only OptinCom on.
        /// </summary>
        public void OptinSave_Clicked(object sender, EventArgs e)
        {
            var title = string.Empty;
            switch (this.Case)
            {
                case OptinCase.MaSelection:
                    title = TextResources.MesCommunications_Validation_Selection;
                    break;

                case OptinCase.Bons:
                    title = TextResources.MesCommunications_Validation_MesBons;
                    break;
            }

            var payload = new SetOptinPayload
            {
                OptinSms = App.AppContext.CurrentAccount.OptinSms,
                OptinCom = true,
                OptinMail = App.AppContext.CurrentAccount.OptinMail
            };

            var popin = new OptinValidationViewModel
            {
                Title = title,
                Payload = payload,
            };

            popin.Validated -= PopinValidated;
            popin.Validated += PopinValidated;

            DependencyService.Get<NavigationService>().PushPopin(popin);
        }

        /// <summary>
        /// Hides the view and sets its height to zero so it takes no space, then passes this view
        /// as the command parameter.
        /// </summary>
        private void PopinValidated(object sender, EventArgs e)
        {
            IsVisible = false;
            HeightRequest = 0;
            ValidatedCommand?.Execute(this);
        }
    }
}
