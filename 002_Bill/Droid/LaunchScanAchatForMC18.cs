using Android.App;
using Android.Content;
using Bill.Services;
using Xamarin.Forms;

namespace Bill.Droid
{
    /// <summary>On a store terminal the purchase scan is the terminal's own app, started by its action.</summary>
    public class LaunchScanAchatForMC18 : ILaunchScanAchatForMC18
    {
        public const string ScanAchatAction = "fr.tormelia.scanachat.action.LAUNCH";

        public void LaunchScanAchat() => ((Activity)Forms.Context).StartActivity(new Intent(ScanAchatAction).AddFlags(ActivityFlags.NewTask));
    }
}
