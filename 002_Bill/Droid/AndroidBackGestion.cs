using Android.App;
using Bill.Services.Abstract;
using Xamarin.Forms;

namespace Bill.Droid
{
    /// <summary>Runs the back button's action, as a press of it would.</summary>
    public class AndroidBackGestion : IAndroidBackGestion
    {
        public void BackGestionAndroid()
        {
            var activity = (Activity)Forms.Context;
            activity.RunOnUiThread(activity.OnBackPressed);
        }
    }
}
