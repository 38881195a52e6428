using Android.App;
using Android.Content;
using Bill.Services;
using Xamarin.Forms;

namespace Bill.Droid
{
    /// <summary>Opens a downloaded file (a rules PDF, a receipt) in the app the phone has for its type.</summary>
    public class OpenFileHelper : OpenFileService.IOpenFileHelper
    {
        public void OpenFileFromPath(string filePath, string mimeType)
        {
            var intent = new Intent(Intent.ActionView)
                .SetDataAndType(Android.Net.Uri.Parse(new System.Uri(filePath).AbsoluteUri), mimeType)
                .AddFlags(ActivityFlags.GrantReadUriPermission | ActivityFlags.NewTask);
            ((Activity)Forms.Context).StartActivity(intent);
        }
    }
}
