/*
 * Starts App Center analytics and crash reporting for both platforms, and attaches a short text
 * context to each crash report.
 */
using System;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace Bill.Services
{
    static class CrashesMonitorService
    {
        const string iOsMobileCenterKey = "<IOS_APP_SECRET>";
        const string AndroidMobileCenterKey = "<ANDROID_APP_SECRET>";

        internal static void Initialize()
        {
            AppCenter.Start($"ios={iOsMobileCenterKey};android={AndroidMobileCenterKey}",
                   typeof(Analytics), typeof(Crashes));

            // Read once here, so the attachment carries the page name as it was at startup, while
            // the store and the config below are read when the report is built.
            var lastPageName = DependencyService.Get<NavigationService>().GetLastNavigation();
            Crashes.GetErrorAttachments = (report) =>
            {
                string text = "Info:";
                // Any failure while gathering details is swallowed, so the attachment is still
                // returned with whatever text was collected.
                try
                {
                    if(!string.IsNullOrEmpty(lastPageName))
                    {
                        text += "LastNav:" + lastPageName + "//";
                    }

                    var magasin = App.AppContext.CurrentMagasin;
                    if(magasin != null && !string.IsNullOrEmpty(magasin.Name))
                    {
                        text += "Magasin:" + magasin.Name + "//";
                    }

                    var config = CacheService.Current.GetStringValueIfExist("CURRENT_CONFIG_KEY");
                    if(!string.IsNullOrEmpty(config))
                    {
                        text += "Config:" + config + "//";
                    }

                } catch(Exception)
                {

                }
                // Example: with only a store named X and config Y, the text is
                // "Info:Magasin:X//Config:Y//".
                return new[] { ErrorAttachmentLog.AttachmentWithText(text, "LastNavigation") };
            };
        }

        /// <summary>
        /// Returns true at once; the user's answer is passed to Crashes.NotifyUserConfirmation
        /// later, when the alert completes.
        /// </summary>
        static bool CrashConfirmationAsync()
        {
            Application.Current.MainPage.DisplayAlert("Rapport d'erreur", "L'application s'est arrétée d'une façon inattendue. Voulez-vous envoyer un rapport?", "oui", "non")
                .ContinueWith((confirmation) =>
                {
                    if (!confirmation.Result)
                        Crashes.NotifyUserConfirmation(UserConfirmation.DontSend);
                    else
                        Crashes.NotifyUserConfirmation(UserConfirmation.Send);
                });
            return true;
        }
    }
}
