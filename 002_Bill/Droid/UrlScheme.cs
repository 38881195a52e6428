using Android.App;
using Android.Content;
using Android.Content.PM;
using Bill.Services.ActionForSocialNetwork;
using Xamarin.Forms;

namespace Bill.Droid
{
    /// <summary>Opens a partner's page in its app when the phone has one for the link, else in the browser.</summary>
    public class UrlScheme : IUrlScheme
    {
        public void ExecuteUrlScheme(string _urlApp, string _urlBrowser)
        {
            var activity = (Activity)Forms.Context;
            var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(_urlApp));
            if (activity.PackageManager.ResolveActivity(intent, PackageInfoFlags.None) == null)
                intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(_urlBrowser));
            activity.StartActivity(intent);
        }
    }
}
