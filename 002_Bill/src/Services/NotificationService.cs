/*
 * Manages push-notification consent and device registration. It asks the user for consent per
 * feature origin, records each answer in CacheService under a prefixed key, and reports the token,
 * user id and opt-in flags to the MAJ_DEVICE_PARAMETERS endpoint. RegisterNotificationUI opens the
 * consent popin, and RegisterNotificationAsync turns an accept or refuse answer into cache writes,
 * opt-in posts and NorlavexService updates. SendTokenToServer and SendMobinauteAndOptinToServer
 * cache the push token and mobinaute id, and SendOptinToServer reads both back, so opt-in posts
 * carry whatever those two calls last stored. ProcessNotification maps a notification action to a
 * tab and navigates there, switching shop or asking for confirmation first when needed.
 */
using System;
using System.Threading.Tasks;
using Bill.Data;
using Bill.Models.DeviceParameters;
using Bill.Services.Http;
using GalaSoft.MvvmLight.Messaging;
using Bill.UI.Notifications;
using Bill.UI.TabControl;
using Bill.Tools.Framework;
using Bill.Helpers;
using static Bill.Tools.Messages.Msg;
using Bill.Services.Statistics;
using Bill.Models.Services;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(Bill.Services.NotificationService))]

namespace Bill.Services
{
    /// <summary>
    /// Registered through the assembly-level Dependency attribute, which is how the
    /// DependencyService.Get&lt;NotificationService&gt;() calls in this class resolve it.
    /// </summary>
    public class NotificationService
    {
        public const string PushDeviceTokenKey = "PushDeviceToken";
        public const string MobinauteIdKey = "MobilenauteId";
        public const string HomeViewAlreadyDisplayed = "homeViewAlreadyDisplayed";
        /// <summary>
        /// Joined with a NotificationRegisterOrigin name to form one consent key per origin, e.g.
        /// "AcceptNotification" + "Weko".
        /// </summary>
        public const string AcceptNotificationPrefixKey = "AcceptNotification";
        public const string CountAccessCouponView = "CountAccessCouponView";

        public static readonly string[] AllKeys = new[]{
                PushDeviceTokenKey,
                MobinauteIdKey,
                HomeViewAlreadyDisplayed,
                CountAccessCouponView,
                AcceptNotificationPrefixKey + NotificationRegisterOrigin.Bons.ToString(),
                AcceptNotificationPrefixKey + NotificationRegisterOrigin.Weko.ToString(),
                AcceptNotificationPrefixKey + NotificationRegisterOrigin.Grattage.ToString(),
                AcceptNotificationPrefixKey + NotificationRegisterOrigin.RGPD.ToString(),
                AcceptNotificationPrefixKey + NotificationRegisterOrigin.PaiementMobile.ToString()
        };

        public void RegisterNotificationUI(NotificationRegisterOrigin origin, bool showLaterCase = false)
        {
            // The consent popin is never offered when IsMc18 is set.
            if (!App.AppContext.IsMc18)
            {
                // Consent is asked only while nothing non-empty is cached under this origin's key,
                // so once an answer is stored for the origin the popin is not shown again.
                if (string.IsNullOrEmpty(CacheService.Current.GetStringValueIfExist(AcceptNotificationPrefixKey + origin.ToString())))
                {
                    DependencyService.Get<NavigationService>().PushPopin(new AskNotificationViewModel(Bill.Services.Statistics.StatisticsInfo.Modules.None, origin, showLaterCase));
                }
            }
        }

        public void RegisterNotificationAsync(NotificationRegisterOrigin origin, bool acceptNotification)
        {
            if (acceptNotification)
            {
                // Broadcast only on acceptance; a refusal sends no message.
                Messenger.Default.Send("RegisterNotificationAsked");
            }

            // The server and NorlavexService take the opt-in as "Y" or "N", while the cache is
            // given the bool itself.
            var acceptNotificationString = acceptNotification ? "Y" : "N";

            // Grattage and Weko share one games opt-in: answering for either sends only optinJeux,
            // leaves optinCom null, and writes both keys so neither origin asks again.
            if (origin == NotificationRegisterOrigin.Grattage || origin == NotificationRegisterOrigin.Weko)
            {
                DependencyService.Get<NotificationService>().SendOptinToServer(optinJeux: acceptNotificationString);
                CacheService.Current.AddValueString(AcceptNotificationPrefixKey + NotificationRegisterOrigin.Grattage.ToString(), acceptNotification);
                CacheService.Current.AddValueString(AcceptNotificationPrefixKey + NotificationRegisterOrigin.Weko.ToString(), acceptNotification);
                DependencyService.Get<NorlavexService>().UpdateDeviceInfoForOptinJeux(acceptNotificationString);
            }
            else if (origin == NotificationRegisterOrigin.Bons || origin == NotificationRegisterOrigin.Lineberty)
            {
                // Bons and Lineberty share the commercial opt-in in the same way, sending only
                // optinCom.
                DependencyService.Get<NotificationService>().SendOptinToServer(optinCom: acceptNotificationString);
                CacheService.Current.AddValueString(AcceptNotificationPrefixKey + NotificationRegisterOrigin.Bons.ToString(), acceptNotification);
                CacheService.Current.AddValueString(AcceptNotificationPrefixKey + NotificationRegisterOrigin.Lineberty.ToString(), acceptNotification);
                DependencyService.Get<NorlavexService>().UpdateDeviceInfoForOptinComm(acceptNotificationString);
            }
            else if (origin == NotificationRegisterOrigin.PaiementMobile)
            {
                // Mobile payment consent is stored locally and passed to NorlavexService only; no
                // opt-in is posted to the server.
                CacheService.Current.AddValueString(AcceptNotificationPrefixKey + origin.ToString(), acceptNotification);
                DependencyService.Get<NorlavexService>().UpdateDeviceInfoForOptinPaiementMobile(acceptNotificationString);
            }
            else
            {
                // Any other origin, such as RGPD, counts as an answer for both groups: refusing
                // RGPD writes false under the RGPD, Grattage, Weko and Bons keys and sends "N" as
                // both optinCom and optinJeux.
                CacheService.Current.AddValueString(AcceptNotificationPrefixKey + NotificationRegisterOrigin.Grattage.ToString(), acceptNotification);
                CacheService.Current.AddValueString(AcceptNotificationPrefixKey + NotificationRegisterOrigin.Weko.ToString(), acceptNotification);
                DependencyService.Get<NorlavexService>().UpdateDeviceInfoForOptinJeux(acceptNotificationString);

                // Positional call: the first argument is optinCom, the second optinJeux.
                DependencyService.Get<NotificationService>().SendOptinToServer(acceptNotificationString, acceptNotificationString);
                CacheService.Current.AddValueString(AcceptNotificationPrefixKey + origin.ToString(), acceptNotification);
                CacheService.Current.AddValueString(AcceptNotificationPrefixKey + NotificationRegisterOrigin.Bons.ToString(), acceptNotification);
                DependencyService.Get<NorlavexService>().UpdateDeviceInfoForOptinComm(acceptNotificationString);
            }
        }

        public void ProcessNotification(string typeAction, string shopId, string alertMessage, bool displayMessageAnyway = false)
        {
            var notificationAlertTitle = TextResources.Notification_Message_Titre;

            TabInfo viewDestination;
            // Action codes arrive as strings. "1" to "3" open the games tab on its weko page, and
            // "4" opens MesBons. Anything else, including null, falls back to Accueil.
            switch (typeAction)
            {
                case "1":
                case "2":
                case "3":
                    // The games tab's root link is changed here, before any shop switch or
                    // confirmation, so it stays changed even if navigation never happens.
                    Tabs.Jeux.ChangeRootLink("jeux/weko");
                    viewDestination = Tabs.Jeux;
                    break;
                case "4":
                    viewDestination = Tabs.MesBons;
                    break;
                default:
                    viewDestination = Tabs.Accueil;
                    break;
            }

            // Deferred so each branch below can run it at once, after a confirmation or after the
            // shop change. The tab-changed message is posted on the main thread after the view is
            // replaced.
            System.Action navigationAction = () =>
            {
                DependencyService.Get<NavigationService>().ReplaceViewFromTabControl(viewDestination);
                Device.BeginInvokeOnMainThread(() =>
                {
                    Messenger.Default.Send(new CurrentTabPageChangedMsg { Tab = viewDestination });
                });
            };

            if (App.AppContext.CurrentMagasin.Id != shopId)
            {
                // A notification for another store goes through the shop-change request, which is
                // handed the message with two newlines appended and the navigation to run.
                DependencyService.Get<NavigationService>().RequestNavigationWithShopModification(shopId, notificationAlertTitle, alertMessage + "\n\n", navigationAction);
            }
            else if (displayMessageAnyway)
            {
                // Same store: the message is shown only when displayMessageAnyway is set, and
                // navigation happens only if the user confirms.
                MessageHelper.DisplayConfirmation(notificationAlertTitle, alertMessage, answer =>
                {
                    if (answer)
                    {
                        navigationAction.Invoke();
                    }
                });
            }
            else
            {
                // Same store without displayMessageAnyway navigates directly, and alertMessage is
                // never shown.
                navigationAction.Invoke();
            }
        }

        public async Task SendTokenToServer(string deviceToken, string platform)
        {
            // The token is cached before the load check, so it is kept even when nothing is
            // posted, and later opt-in posts still read it from the cache.
            CacheService.Current.AddValueString(PushDeviceTokenKey, deviceToken);
            var payload = new DeviceParametersPayload()
            {
                TokenService = deviceToken,
                CodeService = platform,
            };

            // Before the app is loaded nothing is sent to the server.
            if (App.AppContext.IsLoaded)
                await DependencyService.Get<HttpService>().Post<GenericResponse<string>>(ServiceDescriptor.MAJ_DEVICE_PARAMETERS, payload);
        }

        public void SendMobinauteAndOptinToServer(string mobinauteId, string optinCom, string optinJeux)
        {
            // A token is present only if SendTokenToServer has cached one earlier.
            var tokenNotification = CacheService.Current.GetStringValueIfExist(PushDeviceTokenKey);
            // Cached so later SendOptinToServer calls can include the id.
            CacheService.Current.AddValueString(MobinauteIdKey, mobinauteId);
            var payload = new DeviceParametersPayload()
            {
                TokenService = tokenNotification,
                MobinauteID = mobinauteId,
                OptinCom = optinCom,
                OptinJeux = optinJeux
            };

            // Not awaited: the method returns before the server answers, and the caller gets no
            // result.
            DependencyService.Get<HttpService>().Post<GenericResponse<string>>(ServiceDescriptor.MAJ_DEVICE_PARAMETERS, payload).FireAndForget();
        }

        public void SendOptinToServer(string optinCom = null, string optinJeux = null)
        {
            // Both values come from the cache, as last written by SendTokenToServer and
            // SendMobinauteAndOptinToServer.
            var tokenNotification = CacheService.Current.GetStringValueIfExist(PushDeviceTokenKey);
            var mobinauteId = CacheService.Current.GetStringValueIfExist(MobinauteIdKey);
            var payload = new DeviceParametersPayload()
            {
                TokenService = tokenNotification,
                MobinauteID = mobinauteId,
                OptinCom = optinCom,
                OptinJeux = optinJeux
            };

            // Same unawaited post. An opt-in the caller leaves null is sent as null in the
            // payload.
            DependencyService.Get<HttpService>().Post<GenericResponse<string>>(ServiceDescriptor.MAJ_DEVICE_PARAMETERS, payload).FireAndForget();
        }
    }
}
