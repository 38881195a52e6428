/*
 * Pairs a notification-registration origin with a success flag in two public fields set by the
 * constructor.
 */
using Bill.Services;

namespace Bill.Helpers
{
    public class AuthorizationNotifStatusiOSMsg
    {
        public NotificationRegisterOrigin Origin;

        public bool IsOkay;

        public AuthorizationNotifStatusiOSMsg(NotificationRegisterOrigin origin, bool result)
        {
            this.IsOkay = result;
            this.Origin = origin;
        }
    }
}
