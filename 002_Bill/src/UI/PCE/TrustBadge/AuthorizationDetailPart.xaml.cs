/*
 * A Xamarin.Forms grid that exposes an activation flag, a header title, a description and a
 * modify-authorization command as bindable properties, and shows its authorization link element
 * only while a command is bound.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Bill.UI.PCE.TrustBadge {

    public partial class AuthorizationDetailPart : Grid {

        /// <summary>
        /// Defaults to false; all four properties bind one way, so values flow from the binding
        /// source into this control and not back.
        /// </summary>
        public static readonly BindableProperty IsActivatedProperty = BindableProperty.Create("IsActivated", typeof(bool), typeof(AuthorizationDetailPart), false, BindingMode.OneWay);

        public static readonly BindableProperty HeaderTitleProperty = BindableProperty.Create("HeaderTitle", typeof(string), typeof(AuthorizationDetailPart), null, BindingMode.OneWay);

        public static readonly BindableProperty DescriptionProperty = BindableProperty.Create("Description", typeof(string), typeof(AuthorizationDetailPart), null, BindingMode.OneWay);

        /// <summary>
        /// Only this property has a change callback; it runs on each new value, including a reset
        /// to null, to keep the link's visibility in step.
        /// </summary>
        public static readonly BindableProperty ModifyAuthorizationCommandProperty = BindableProperty.Create("ModifyAuthorizationCommand", typeof(ICommand), typeof(AuthorizationDetailPart), null, BindingMode.OneWay, propertyChanged: OnModifyAuthorizationCommand);

        public bool IsActivated {
            get {
                return (bool)GetValue(IsActivatedProperty);
            }
            set {
                SetValue(IsActivatedProperty, value);
            }
        }

        public string HeaderTitle {
            get {
                return (string)GetValue(HeaderTitleProperty);
            }
            set {
                SetValue(HeaderTitleProperty, value);
            }
        }

        public string Description {
            get {
                return (string)GetValue(DescriptionProperty);
            }
            set {
                SetValue(DescriptionProperty, value);
            }
        }

        public ICommand ModifyAuthorizationCommand {
            get {
                return (ICommand)GetValue(ModifyAuthorizationCommandProperty);
            }
            set {
                SetValue(ModifyAuthorizationCommandProperty, value);
            }
        }

        public AuthorizationDetailPart() {
            this.InitializeComponent();
        }

        private static void OnModifyAuthorizationCommand(BindableObject bindable, object oldValue, object newValue) {
            AuthorizationDetailPart control = (AuthorizationDetailPart)bindable;
            // Reading the property here gives the same value as newValue. For example, binding
            // null hides the link, while any command shows it, even one whose CanExecute returns
            // false.
            control.AuthorizationLinkPart.IsVisible = (control.ModifyAuthorizationCommand != null);
        }
    }
}
