/*
 * Platform hook whose single call launches the purchase scan.
 */
namespace Bill.Services
{
    public interface ILaunchScanAchatForMC18
    {
        void LaunchScanAchat();
    }
}
