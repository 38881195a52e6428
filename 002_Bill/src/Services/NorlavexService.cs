/*
 * Wraps a platform-specific INorlavexService, resolved once in the constructor, and turns app
 * events into key/value device info updates, view tracking and numeric event tracking. Most
 * methods build a list of pairs from the key constants and pass it to SendDeviceInfo. Every
 * sending method except UpdateDeviceInfoForOptinPaiementMobile, the mobinaute callback included,
 * returns early when App.AppContext.IsMc18 is set. SendOptinAndMobinaute and
 * GetMobinauteIdCallback share the two opt-in fields: the first stores them and asks the native
 * side for an id, and the callback forwards all three to NotificationService.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(Bill.Services.NorlavexService))]

namespace Bill.Services
{
    public class NorlavexService
    {
        /// <summary>
        /// These are the keys of the pairs sent to the native service; each update method sends
        /// only the keys it lists.
        /// </summary>
        public const string CONFIG_KEY = "config";
        public const string MAGASIN_COURANT_KEY = "magasincourant";
        public const string CLIENT_ID_KEY = "clientid";
        public const string PRENOM_KEY = "prenom";
        public const string OPTIN_COMM_KEY = "optin_comm";
        public const string OPTIN_JEUX_KEY = "optin_jeux";
        public const string OPTIN_PAIEMENT_MOBILE_KEY = "optin_pay";
        public const string MAGASIN_RATTACHEMENT_KEY = "magasinrattachement";

        private INorlavexService nativeService;

        /// <summary>
        /// Holds the games opt-in between SendOptinAndMobinaute and the asynchronous id callback; a
        /// second call made before the callback arrives overwrites it.
        /// </summary>
        private string _optinJeux;

        private string _optinCom;

        public NorlavexService()
        {
            nativeService = DependencyService.Get<INorlavexService>();
        }

        /// <summary>
        /// Passes the caller's pairs through unchanged, so any keys, including ones that are not
        /// among the constants, can be sent in one call.
        /// </summary>
        public void UpdateDeviceInfoFromScratch(List<KeyValuePair<string, string>> _values)
        {
            if (App.AppContext.IsMc18)
            {
                return;
            }
            nativeService.SendDeviceInfo(_values);
        }

        /// <summary>
        /// Resets the keys tied to a user and a store: config and current store are emptied, the
        /// client id gets the same value used on logout, the first name is emptied, and both
        /// opt-ins are set to "N". The attachment store and the mobile payment opt-in are not sent.
        /// </summary>
        public void ClearDevCache()
        {
            if (App.AppContext.IsMc18)
            {
                return;
            }

            List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();
            values.Add(new KeyValuePair<string, string>(CONFIG_KEY, ""));
            values.Add(new KeyValuePair<string, string>(MAGASIN_COURANT_KEY, ""));
            values.Add(new KeyValuePair<string, string>(CLIENT_ID_KEY, "0000000000000"));
            values.Add(new KeyValuePair<string, string>(PRENOM_KEY, string.Empty));
            values.Add(new KeyValuePair<string, string>(OPTIN_COMM_KEY, "N"));
            values.Add(new KeyValuePair<string, string>(OPTIN_JEUX_KEY, "N"));
            nativeService.SendDeviceInfo(values);
        }

        public void UpdateDeviceInfoForConfig(string _config)
        {

            if (App.AppContext.IsMc18)
            {
                return;
            }

            List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();
            values.Add(new KeyValuePair<string, string>(CONFIG_KEY, _config));
            nativeService.SendDeviceInfo(values);
        }

        /// <summary>
        /// Sends client id and first name together; UpdateDeviceInfoForLogOut resets the same two
        /// keys.
        /// </summary>
        public void UpdateDeviceInfoForLogin(string _idClient, string _prenom)
        {
            if (App.AppContext.IsMc18)
            {
                return;
            }

            List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();
            values.Add(new KeyValuePair<string, string>(CLIENT_ID_KEY, _idClient));
            values.Add(new KeyValuePair<string, string>(PRENOM_KEY, _prenom));
            nativeService.SendDeviceInfo(values);
        }

        public void UpdateDeviceInfoForLogOut()
        {
            if (App.AppContext.IsMc18)
            {
                return;
            }

            List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();
            values.Add(new KeyValuePair<string, string>(CLIENT_ID_KEY, "0000000000000"));
            values.Add(new KeyValuePair<string, string>(PRENOM_KEY, string.Empty));
            nativeService.SendDeviceInfo(values);
        }

        public void UpdateDeviceInfoForMagasin(string _magasin)
        {
            if (App.AppContext.IsMc18)
            {
                return;
            }

            List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();
            values.Add(new KeyValuePair<string, string>(MAGASIN_COURANT_KEY, _magasin));
            nativeService.SendDeviceInfo(values);
        }

        public void UpdateDeviceInfoForMagasinReference(string _magasin)
        {
            if (App.AppContext.IsMc18)
            {
                return;
            }

            List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();
            values.Add(new KeyValuePair<string, string>(MAGASIN_RATTACHEMENT_KEY, _magasin));
            nativeService.SendDeviceInfo(values);
        }

        /// <summary>
        /// Differs from ClearDevCache by sending the opt-ins as empty strings rather than "N", and
        /// by leaving config and the current store out.
        /// </summary>
        public void UpdateDeviceInfoForNoFid()
        {
            if (App.AppContext.IsMc18)
            {
                return;
            }

            List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();
            values.Add(new KeyValuePair<string, string>(CLIENT_ID_KEY, "0000000000000"));
            values.Add(new KeyValuePair<string, string>(PRENOM_KEY, string.Empty));
            values.Add(new KeyValuePair<string, string>(OPTIN_COMM_KEY, string.Empty));
            values.Add(new KeyValuePair<string, string>(OPTIN_JEUX_KEY, string.Empty));
            nativeService.SendDeviceInfo(values);
        }

        public void UpdateDeviceInfoForOptinComm(string _value)
        {
            if (App.AppContext.IsMc18)
            {
                return;
            }

            List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();
            values.Add(new KeyValuePair<string, string>(OPTIN_COMM_KEY, _value));
            nativeService.SendDeviceInfo(values);
        }

        /// <summary>
        /// Unlike the other methods this one has no IsMc18 check, so the payment opt-in is sent in
        /// every mode.
        /// </summary>
        public void UpdateDeviceInfoForOptinPaiementMobile(string _value)
        {
            List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();
            values.Add(new KeyValuePair<string, string>(OPTIN_PAIEMENT_MOBILE_KEY, _value));
            nativeService.SendDeviceInfo(values);
        }

        public void UpdateDeviceInfoForOptinJeux(string _value)
        {
            if (App.AppContext.IsMc18)
            {
                return;
            }
            List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();
            values.Add(new KeyValuePair<string, string>(OPTIN_JEUX_KEY, _value));
            nativeService.SendDeviceInfo(values);
        }

        /// <summary>
        /// The fields are assigned before GetMobinauteID, so they are already in place if the
        /// native side invokes the callback synchronously.
        /// </summary>
        public void SendOptinAndMobinaute(string optinJeux, string optinCom)
        {
            if (App.AppContext.IsMc18)
            {
                return;
            }
            _optinCom = optinCom;
            _optinJeux = optinJeux;
            nativeService.GetMobinauteID(GetMobinauteIdCallback);
        }

        /// <summary>
        /// Runs when the native service returns the id, and reads the opt-ins stored by the latest
        /// SendOptinAndMobinaute call.
        /// </summary>
        private void GetMobinauteIdCallback(string norlavexId)
        {
            if (App.AppContext.IsMc18)
            {
                return;
            }
            DependencyService.Get<NotificationService>().SendMobinauteAndOptinToServer(norlavexId, _optinCom, _optinJeux);
        }

        /// <summary>
        /// Sends the enum member name as the view tag, so TrackView.MonCompte becomes "MonCompte";
        /// UntagView sends the same name when the view disappears.
        /// </summary>
        public void TagView(TrackView tagKey)
        {
            if (App.AppContext.IsMc18)
            {
                return;
            }
            nativeService.TrackViewAppear(tagKey.ToString());
        }

        public void UntagView(TrackView tagKey)
        {
            if (App.AppContext.IsMc18)
            {
                return;
            }
            nativeService.TrackViewDisappear(tagKey.ToString());
        }

        public void TagEvent(TrackEvent tagKey)
        {
            if (App.AppContext.IsMc18)
            {
                return;
            }
            // Stays 0 for any value without a case, such as FileAttenteBonneNote, and 0 is then
            // sent as the event id.
            var eventId = 0L;
            // Maps each event to a fixed id counting up from 1001 in declaration order, so
            // AjoutDeuxBonCarte gives 1003.
            switch(tagKey)
            {
                case TrackEvent.GrattageGagnant:
                    eventId = 1001;
                    break;
                case TrackEvent.AjoutBonCarte:
                    eventId = 1002;
                    break;
                case TrackEvent.AjoutDeuxBonCarte:
                    eventId = 1003;
                    break;
                case TrackEvent.AjoutTroisBonCarte:
                    eventId = 1004;
                    break;
                case TrackEvent.WekoGagnant:
                    eventId = 1005;
                    break;
                case TrackEvent.AjoutListeMemo:
                    eventId = 1006;
                    break;
                case TrackEvent.ScanProduit:
                    eventId = 1007;
                    break;
            }
            nativeService.TrackEvent(eventId);
        }

        /// <summary>
        /// The ids sent come from the switch in TagEvent, not from the integer values of these
        /// members.
        /// </summary>
        public enum TrackEvent
        {
            GrattageGagnant,
            AjoutBonCarte,
            AjoutDeuxBonCarte,
            AjoutTroisBonCarte,
            WekoGagnant,
            AjoutListeMemo,
            ScanProduit,
            FileAttenteBonneNote
        }

        /// <summary>
        /// TagView and UntagView send member names rather than values, so renaming a member changes
        /// the tag that is sent.
        /// </summary>
        public enum TrackView
        {
            None,
            WekoHome,
            GrattageHome,
            TicketsFactures,
            Prospectus,
            Plan,
            PaiementMobileSetting,
            MonMagasin,
            MonCompte,
            MaSelection,
            ListeMemo,
            LeMarche,
            ChangerMagasin,
            Billetterie,
            FileAttente
        };
    }
}
