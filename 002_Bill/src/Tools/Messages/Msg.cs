/*
 * Collects the message keys and payload types passed between parts of the app. The string
 * constants are plain keys, while the nested classes are payloads. The empty ones carry no data,
 * so their type alone is the signal, and the others carry the values the receiver needs.
 */
using Bill.Data;
using Bill.Models.PaiementMobile;
using Bill.Models.Tickets;
using Bill.UI.TabControl;

namespace Bill.Tools.Messages
{
    public class Msg
    {
        public const string ConnectivityChanged = "ConnectivityChanged";
        public const string RegisterNotificationAsked = "RegisterNotificationAsked";
        public const string SplashScreen = "SplashScreen";
        public const string UnregisterNotificationAsked = "UnregisterNotificationAsked";
        public const string GrattageListViewChanged = "GrattageListViewChanged";
        public const string GrattageDone = "GrattageDone";

        public class DisplayMsg
        {
            /// <summary>
            /// Title is set only when defaultHeader is true; otherwise it stays null until
            /// assigned.
            /// </summary>
            public DisplayMsg(bool defaultHeader = false)
            {
                if(defaultHeader)
                    Title = TextResources.Commun_PopUp_Desole;
            }
            public string Title { get; set; }
            public string Message { get; set; }
        }

        public class PinTapped
        {
            public string Name { get; set; }
        }

        public class CurrentTabPageChangedMsg
        {
            public TabInfo Tab { get; set; }
        }

        public class CurrentMagasinUpdatedMsg { }
        public class NeedFocusOnElementMsg { }
        /// <summary>
        /// Carries the code in a public field rather than a property.
        /// </summary>
        public class AutoOTPForAndroid { public string Code;}
        public class TelSwitchOnPendingPaymentMsg
        {
            public bool IsActivate { get; set; }
            public PaymentMethod PaymentMethod {get; set;}
        }
        public class CurrentAccountUpdatedMsg { }
        public class DataOnBonHasChangedFromModal { }
        public class DisplaStaticDataOnHome { }
        public class DisplayDataOnHome { }
        public class NeedToDisplayCouponOnCard { }
        public class FidelityCardDeletedMsg { }
        public class CurrentServiceBaseUrlUpdatedMsg { }

        public class DisplayStatusMessage
        {
            /// <summary>
            /// Both properties have private setters, so a message is fixed once it is built.
            /// </summary>
            public Severity MessageSeverity { get; private set; }
            public string Message { get; private set; }

            /// <summary>
            /// Severity defaults to Warning in both constructors when the caller omits it.
            /// </summary>
            public DisplayStatusMessage(string message, Severity messageSeverity = Severity.Warning)
            {
                Message = message;
                MessageSeverity = messageSeverity;
            }

            /// <summary>
            /// Turns a general condition into its localized banner text from TextResources.
            /// </summary>
            public DisplayStatusMessage(GeneralMessage message, Severity messageSeverity = Severity.Warning)
            {
                // Only the two GeneralMessage values are mapped. Any other value, such as a cast
                // integer, leaves Message null while MessageSeverity is still set.
                switch (message)
                {
                    case GeneralMessage.NoConnexion:
                        Message = TextResources.Commun_Bandeau_PasInternet;
                        break;
                    case GeneralMessage.ErrorServer:
                        Message = TextResources.Commun_Bandeau_ErreurServeur;
                        break;
                        
                }
                MessageSeverity = messageSeverity;
            }

            public enum GeneralMessage
            {
                NoConnexion = 0,
                ErrorServer = 1
            }

            public enum Severity
            {
                Unknown = 0,
                Warning = 1,                
                Error = 2,
                ScanToReturnOnShoppingForMc18 = 3
            }
        }

        public class BillingAddressChanged
        {
            public Coordonnees BillAddress { get; set; }
        }

        public class TicketBillAdded { }
    }
}
