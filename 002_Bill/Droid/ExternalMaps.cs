using System;
using System.Globalization;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Bill.Services.Abstract;
using Xamarin.Forms;

namespace Bill.Droid
{
    /// <summary>Hands a destination to the phone's maps app (a geo: link); false when no app takes it.</summary>
    public class ExternalMaps : IExternalMaps
    {
        public Task<bool> NavigateTo(string name, double latitude, double longitude, NavigationType navigationType = NavigationType.Default)
            => Open(string.Format(CultureInfo.InvariantCulture, "{0},{1}", latitude, longitude), name);

        public Task<bool> NavigateTo(string name, string street, string city, string state, string zip, string country, string countryCode, NavigationType navigationType = NavigationType.Default)
            => Open(Uri.EscapeDataString($"{street}, {zip} {city}, {country}"), name);

        static Task<bool> Open(string destination, string name)
        {
            var activity = (Activity)Forms.Context;
            var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse($"geo:0,0?q={destination}({Uri.EscapeDataString(name ?? "")})"));
            if (activity.PackageManager.ResolveActivity(intent, PackageInfoFlags.None) == null)
                return Task.FromResult(false);
            activity.StartActivity(intent);
            return Task.FromResult(true);
        }
    }
}
