/*
 * Backs the notification consent popin: it chooses the description text from the asking origin and
 * turns accept or refuse into a recorded answer after closing the popin.
 */
using Bill.Data;
using Bill.Services;
using Bill.Services.Statistics;
using Xamarin.Forms;

namespace Bill.UI.Notifications
{
    /// <summary>
    /// Consent popin opened by NotificationService.RegisterNotificationUI: the answer is recorded
    /// for the origin that asked; "later" (offered only when showLaterCase is set) records nothing,
    /// so the question comes back.
    /// </summary>
    public class AskNotificationViewModel : ViewModelExtended
    {
        /// <summary>
        /// Set once in the constructor; it picks the description and goes back with the answer, so
        /// the answer is recorded for that origin.
        /// </summary>
        private readonly NotificationRegisterOrigin _origin;

        public bool ShowLaterCase { get; }

        public string Description
        {
            get
            {
                // Origins share texts in pairs: Bons and Lineberty get the DescriptionBons text,
                // Weko and Grattage the DescriptionJeux text, PaiementMobile its own; any other
                // origin gets the generic description.
                switch (_origin)
                {
                    case NotificationRegisterOrigin.Bons:
                    case NotificationRegisterOrigin.Lineberty:
                        return TextResources.Notification_Demande_DescriptionBons;
                    case NotificationRegisterOrigin.Weko:
                    case NotificationRegisterOrigin.Grattage:
                        return TextResources.Notification_Demande_DescriptionJeux;
                    case NotificationRegisterOrigin.PaiementMobile:
                        return TextResources.Notification_Demande_DescriptionPaiement;
                    default:
                        return TextResources.Notification_Demande_Description;
                }
            }
        }

        public Command AcceptCommand => new Command(() => Answer(true));
        public Command RefuseCommand => new Command(() => Answer(false));
        public Command LaterCommand => new Command(() => NavigationService.PopPopin());

        public AskNotificationViewModel(StatisticsInfo.Modules statisticModuleKey, NotificationRegisterOrigin origin, bool showLaterCase) : base(statisticModuleKey)
        {
            _origin = origin;
            ShowLaterCase = showLaterCase;
        }

        private void Answer(bool acceptNotification)
        {
            // The popin closes first; the registration call is not awaited, so closing does not
            // wait for it to finish.
            NavigationService.PopPopin();
            DependencyService.Get<NotificationService>().RegisterNotificationAsync(_origin, acceptNotification);
        }
    }
}
