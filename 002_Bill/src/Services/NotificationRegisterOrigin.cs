/*
 * Origin of a notification registration, with Bons at 0 and the rest counting up.
 */
namespace Bill.Services
{
    public enum NotificationRegisterOrigin
    {
        Bons = 0,
        Weko,
        Grattage,
        RGPD,
        Lineberty,
        PaiementMobile,
    }
}
